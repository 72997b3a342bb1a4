/*
 * Tracks mission state for the scenario as a member registered under "Mission". It ends the game
 * on Success or Failed events and keeps its own scenario variables, spawn areas and subtasks.
 * Script methods reach it through CustomFunctionCall. Subtask and main-task changes raise
 * OnTaskChanged, passing the changed subtask or null for the main task. AddSpawnArea builds spawn
 * areas segment by segment, and SpawnItems uses them. Start must run before any other member,
 * because it creates the dictionaries and looks up the main scene and the player's controller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// A countable mission goal: currentNum advances toward requiredNum, and requiredNum -1 marks a
/// task that any single touch completes.
/// </summary>
public class MissionSubTask
{
    public string ident       = String.Empty;
    public string name        = String.Empty;
    /// <summary>
    /// Default 1; the value -1 switches IsCompleted to the single-touch rule.
    /// </summary>
    public int requiredNum    = 1;
    public float award;
    public int currentNum;
    public bool isMandatory = false;

    public MissionSubTask(string v_ident, string v_name, float v_award)
    {
        ident   = v_ident;
        name    = v_name;
        award   = v_award;
    }

    public bool is_completed
    {
        get { return IsCompleted(); }
    }
        
    /// <summary>
    /// Example: requiredNum 3 needs a currentNum of 3 or more, and requiredNum -1 needs 1. A
    /// negative currentNum is never complete, and requiredNum 0 counts as done at currentNum 0.
    /// </summary>
    protected bool IsCompleted()
    {
        // No need to have it completed
        if (currentNum < 0) 
            return false;
        // If it is a 'strict' task - it is completed if we just touch it
        if (requiredNum == -1)
            return currentNum >= 1;
        // Otherwise - numbers are important
        return currentNum >= requiredNum;
    }

    public void SetNum(int n)
    {
        currentNum = n;
    }

    public void IncNum(int n)
    {
        currentNum += n;
    }

    public string GetName()
    {
        return GameControl.control.GetBestTranslatedPart(name);
    }

    /// <summary>
    /// Sets currentNum to a value that satisfies IsCompleted for any requiredNum: the required
    /// count when it is above 1, otherwise 1.
    /// </summary>
    public void MakeDone()
    {
        if (requiredNum > 1)
            currentNum = requiredNum;
        else
            currentNum = 1;
    }
        
}

// Persistent scenario listener
public class MissionScenarioController : MonoBehaviour, IScenarioMember
{
    /// <summary>
    /// Object carrying ScenarioNotificationController; ShowAlert reads that component from it on
    /// each call.
    /// </summary>
    public GameObject notifications; 
    /// <summary>
    /// Spawn areas keyed by the name of the map object they were built from.
    /// </summary>
    public Dictionary<string, SpawnArea> spawnAreas;
    /// <summary>
    /// Values read and written as properties of this member in scenario expressions.
    /// </summary>
    protected Dictionary<string, TNodeValue> scenarioVariables;
    public Dictionary<string, MissionSubTask> subtasks;

    private MainScene mainScene;
    private MainController mainController;

    // Set scenario main task
    private string mainTaskDescription = "Not yet defined|Ещё не определена";

    public delegate void OnTaskChangedHandler(MissionSubTask st);
    /// <summary>
    /// Listeners receive the changed subtask, or null when the main task text changes.
    /// </summary>
    public event OnTaskChangedHandler OnTaskChanged;

    // Init area
    void Start()
    {
        spawnAreas = new Dictionary<string, SpawnArea>();
        scenarioVariables = new Dictionary<string, TNodeValue>();
        subtasks = new Dictionary<string, MissionSubTask>();
        mainScene = Camera.main.GetComponent<MainScene>();
        mainController = mainScene.character.GetComponent<MainController>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    // Preinit area
    public void Clear()
    {
        // Only spawn areas are cleared; subtasks, variables and the main task text stay.
        spawnAreas.Clear();
    }

    // Add next segment for particular spawn area
    public void AddSpawnArea(MapObject mo, GameObject se, MainScene ms)
    {
        // Segments sharing a map object name accumulate in one area, which is created on first
        // use.
        string moName = mo.name;        
        if (spawnAreas.ContainsKey(moName) == false)
        {
            SpawnArea sa = new SpawnArea(ms);
            sa.name = moName;
            spawnAreas.Add(moName, sa);
        }
        spawnAreas[moName].AddSegment(se);
    }

    public void SpawnItems(string itemIdent, string areaIdent, int fromNum, int toNum)
    {
        Debug.Log("Spawning items " + itemIdent + " in " + areaIdent);
        // An unknown area ident only logs and spawns nothing.
        if (spawnAreas.ContainsKey(areaIdent))
        {
            Debug.Log("Spawning items " + itemIdent);
            spawnAreas[areaIdent].SpawnItems(fromNum, toNum, itemIdent);
        }
    }
        
    public void ShowAlert(string msg)
    {
        string s = GameControl.control.GetBestTranslatedPart(msg);
        // Text that is empty after translation shows nothing. Otherwise it is placed at 0.1875 of
        // the screen height, for example 135 pixels on a 720-pixel screen.
        if (s.Length > 0)
            notifications.GetComponent<ScenarioNotificationController>().
            addNotification(s, NotificationColor.White, new Vector3(0.0f, Screen.height * 0.1875f, 0.0f));     
    }

    public string GetMainTask()
    {
        // Both the label and the stored description go through GetBestTranslatedPart on each call,
        // so SetMainTask can store untranslated text.
        return GameControl.control.GetBestTranslatedPart("Mission|Миссия") + ": " + GameControl.control.GetBestTranslatedPart(mainTaskDescription);
    }

    public void SetMainTask(string msg)
    {
        mainTaskDescription = msg;
    }

    /// <summary>
    /// The name under which expressions reach this member, as in Mission.SetMainTask(...).
    /// </summary>
    public string getMapName()
    {
        return "Mission";
    }
    public void AttachScenario(BaseScenarioController sc)
    {
    }
    /// <summary>
    /// Only Success and Failed have an effect; both end the game through the player's
    /// MainController, with win set to true or false.
    /// </summary>
    public void ReceiveScenarioEvent(ScenarioElementEvent ee, List<ITNode> data)
    {
        if (ee == ScenarioElementEvent.Success)
        {
            mainController.gameOver(true, ShipLostReasons.IsAlive);
        }
        if (ee == ScenarioElementEvent.Failed)
        {
            mainController.gameOver(false, ShipLostReasons.IsNotDone);
        }
    }

    public TNodeValue SetScenarioVariable(string vname, TNodeValue v)
    {
        scenarioVariables[vname] = v;
        return v;
    }

    /// <summary>
    /// A missing variable is created as float 0 on first read and then kept.
    /// </summary>
    public TNodeValue GetScenarioVariable(string vname)
    {
        if (scenarioVariables.ContainsKey(vname) == false)
        {
            scenarioVariables[vname] = new TNodeValue();
            scenarioVariables[vname].SetFloat(0.0f);
        }
        return scenarioVariables[vname];
    }

    /// <summary>
    /// Dispatches script methods by name, evaluating parameters in order and only where a method
    /// uses them. Methods without a specific result, and unknown names, return 0.
    /// </summary>
    public TNodeValue CustomFunctionCall(TNodeDynamic dyn)
    {
        switch (dyn.propertyName)
        {
            case "ShowAlert":
                {
                    if (dyn.parameters.Count > 0)
                    {
                        string msg = dyn.parameters[0].Calculate().GetString();
                        ShowAlert(msg);
                        return (TNodeValue) 1;
                    }
                    break;
                }
            case "SpawnItems":
                {
                    // Params: itemIdent, areaIdent, fromNum, toNum
                    if (dyn.parameters.Count >= 2)
                    {
                        string itemIdent = dyn.parameters[0].Calculate().GetString();
                        string areaIdent = dyn.parameters[1].Calculate().GetString();
                        // fromNum defaults to 1 and toNum to fromNum, so SpawnItems("coin", "A")
                        // spawns exactly one; the call returns 0 even when items spawn.
                        int fromNum = dyn.parameters.Count >= 3 ? dyn.parameters[2].Calculate().GetInt() : 1;
                        int toNum = dyn.parameters.Count >= 4 ? dyn.parameters[3].Calculate().GetInt() : fromNum;
                        SpawnItems(itemIdent, areaIdent, fromNum, toNum);
                    }
                    break;
                }
            case "AddSubtask":
                {
                    // Adds a mission task with ident and showing it's name, or replaces the name
                    List<ITNode> prm = dyn.parameters;
                    // Optional positional parameters follow ident and name: mandatory flag
                    // (nonzero means true), currentNum, requiredNum, award. Each is read only if
                    // every earlier one is present.
                    if (prm.Count >= 2)
                    {
                        string identStr = prm[0].Calculate().GetString();
                        string nameStr = prm[1].Calculate().GetString();
                        if (subtasks.ContainsKey(identStr) == false)
                        {
                            MissionSubTask st = new MissionSubTask(identStr, nameStr, 0.0f);
                            if (prm.Count >= 3)
                            {
                                int imInt = prm[2].Calculate().GetInt();
                                st.isMandatory = imInt != 0;
                                if (prm.Count >= 4)
                                {
                                    st.currentNum = prm[3].Calculate().GetInt();
                                    if (prm.Count >= 5)
                                    {                                    
                                        st.requiredNum = prm[4].Calculate().GetInt();
                                        if (prm.Count >= 6)
                                        {
                                            st.award = prm[5].Calculate().GetFloat();
                                        }
                                    }
                                }
                            }
                            subtasks.Add(identStr, st);
                            if (OnTaskChanged != null)
                            {
                                OnTaskChanged(st);
                            }
                        }
                    }
                    break;
                }
            case "DoneSubtask":
                {
                    // Done task by ident. This means that first element properties are ignored
                    if (dyn.parameters.Count >= 1)
                    {
                        string identStr = dyn.parameters[0].Calculate().GetString();
                        if (subtasks.ContainsKey(identStr))
                        {
                            MissionSubTask st = subtasks[identStr];
                            // A task that is already complete is left as it is and raises no
                            // event.
                            if (st.is_completed == false)
                            {
                                st.MakeDone();
                                if (OnTaskChanged != null)
                                {
                                    OnTaskChanged(st);
                                }
                            }
                        }
                    }
                    break;
                }
            case "IsDoneSubtask":
                {
                    // Show is task done?
                    if (dyn.parameters.Count >= 1)
                    {
                        string identStr = dyn.parameters[0].Calculate().GetString();
                        if (subtasks.ContainsKey(identStr))
                        {
                            MissionSubTask st = subtasks[identStr];
                            // An unknown ident reads as not done.
                            return st.is_completed ? (TNodeValue)1 : (TNodeValue)0;
                        }
                    }
                    return (TNodeValue)0;
                }
            case "SetMainTask":
                {
                    // This should set current mission task and show it as a current state
                    if (dyn.parameters.Count >= 1)
                    {
                        string msgStr = dyn.parameters[0].Calculate().GetString();
                        SetMainTask(msgStr);
                        if (OnTaskChanged != null)
                        {
                            // null tells listeners that the main task text changed rather than a
                            // subtask.
                            OnTaskChanged(null);
                        }
                    }
                    break;
                }
            case "SetSubtaskNum":
                {
                    if (dyn.parameters.Count >= 2)
                    {
                        string identStr = dyn.parameters[0].Calculate().GetString();
                        int n = dyn.parameters[1].Calculate().GetInt();
                        if (subtasks.ContainsKey(identStr))
                        {
                            MissionSubTask st = subtasks[identStr];
                            // The count is replaced as given, and listeners are told even if
                            // completion did not change; a negative value makes IsCompleted false.
                            st.SetNum(n);
                            if (OnTaskChanged != null)
                            {
                                OnTaskChanged(st);
                            }
                        }
                    }
                    break;
                }
            case "IncSubtaskNum":
                {
                    if (dyn.parameters.Count >= 2)
                    {
                        string identStr = dyn.parameters[0].Calculate().GetString();
                        int n = dyn.parameters[1].Calculate().GetInt();
                        if (subtasks.ContainsKey(identStr))
                        {
                            MissionSubTask st = subtasks[identStr];
                            // Adds n, which may be negative; listeners are told on every call.
                            st.IncNum(n);
                            if (OnTaskChanged != null)
                            {
                                OnTaskChanged(st);
                            }
                        }
                    }
                    break;
                }
            // Add follower to the scenario character
            case "AddFollower":
                {
                    if (dyn.parameters.Count > 0)
                    {
                        string mapName = dyn.parameters[0].Calculate().GetString();                        
                        GameObject go = null;
                        // The follower is looked up in the scene's ScenarioController registry,
                        // not in this member's data. It must be a MonoBehaviour for its GameObject
                        // to be reached.
                        IScenarioMember isb = mainScene.scenarioObject.GetComponent<ScenarioController>().GetObject(mapName);
                        if (isb != null)
                        {
                            go = ((MonoBehaviour)(isb)).gameObject;
                        }
                        if (go != null)
                        {
                            Color fc = Color.red;
                            // The colour defaults to red; a second parameter is parsed by
                            // MyColor.FromStrHexAuto, which also receives red.
                            if (dyn.parameters.Count > 1)
                            {
                                string fs = dyn.parameters[1].Calculate().GetString();
                                fc = MyColor.FromStrHexAuto(fs, fc);
                            }
                            // The third parameter, default 0.5, is passed to AddFollower as a
                            // float.
                            float fw = dyn.parameters.Count > 2 ? dyn.parameters[2].Calculate().GetFloat() : 0.5f;
                            Debug.Log("Add follower with " + fc.ToString() + ", " + fw);
                            // Returns 1 when MainScene.AddFollower reports success and 0
                            // otherwise; an unknown map name returns 0 without calling it.
                            return mainScene.AddFollower(mapName, go, fc, fw) ? (TNodeValue)(1) : (TNodeValue)(0);
                        }
                    }
                    break;
                }
            case "RemoveFollower":
                {
                    if (dyn.parameters.Count > 0)
                    {
                        string mapName = dyn.parameters[0].Calculate().GetString();
                        // 1 or 0, following the result of MainScene.RemoveFollower.
                        return mainScene.RemoveFollower(mapName) ? (TNodeValue)(1) : (TNodeValue)(0);
                    }
                    break;
                }
        }
        return (TNodeValue)0;
    }
}
