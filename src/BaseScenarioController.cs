/*
 * Runs an event-driven scenario: members register by map name, triggers name a member and an event
 * type, and matching records check a condition, fire their own triggers and then run their action
 * expressions. One TNode instance parses and evaluates every expression, and its callbacks resolve
 * variables, event parameters, member properties and member methods through this controller.
 * Triggers and records with a delay of 0.01 seconds or more are queued with a due time, and Update
 * releases them. Initialize must run before any other member, because it creates every collection
 * and the evaluator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using UnityEngine;

public class BaseScenarioController : MonoBehaviour
{
    // Scenario collected info
    public List<ScenarioRecord> records;
    /// <summary>
    /// Members keyed by the name from getMapName; expressions reach their properties and methods
    /// through this dictionary by object name.
    /// </summary>
    public Dictionary<string, IScenarioMember> scenarioObjects;
    /// <summary>
    /// Example: a record queued at time 10.0 with delay 5 is due at 15.0, and a record queued
    /// behind it at 11.0 with delay 1 is due at 12.0, yet it still runs only at 15.0.
    /// </summary>
    public Queue<ScenarioRecord> delayedEvents; // Here it is NOT exact time, just time, so they'll wait
    public Queue<ScenarioTrigger> delayedTriggers; // Here it is NOT exact time as well,
    /// <summary>
    /// Keys are matched case-sensitively, so "enter" maps to CharacterEnter but "Enter" yields
    /// None.
    /// </summary>
    public Dictionary<string, ScenarioElementEvent> eventDict;

    /// <summary>
    /// Expression parser and evaluator; Initialize wires its callbacks to this controller's
    /// resolver methods.
    /// </summary>
    protected TNode tnd;
    // Special for scenario values
    protected Dictionary<string, TNodeValue> localVariables;
    protected ScenarioRecord currentRecord; // Current running record. Set if only record starts actions evaluation

    protected virtual void Awake()
    {
    }

    // Use this for initialization
    public virtual void Initialize()
    {
        records = new List<ScenarioRecord>();
        scenarioObjects = new Dictionary<string, IScenarioMember>();
        delayedEvents = new Queue<ScenarioRecord>();
        delayedTriggers = new Queue<ScenarioTrigger>();
        eventDict = new Dictionary<string, ScenarioElementEvent>{
            {"Initialize", ScenarioElementEvent.Initialize},
            {"enter", ScenarioElementEvent.CharacterEnter},
            {"exit", ScenarioElementEvent.CharacterExit},
            {"mined", ScenarioElementEvent.Mined},
            {"shipreceived", ScenarioElementEvent.ShipReceived},
            {"sentback", ScenarioElementEvent.ShipSentBack},
            {"success", ScenarioElementEvent.Success},
            {"failed", ScenarioElementEvent.Failed},
            {"gettask", ScenarioElementEvent.GetTask},
            {"completed", ScenarioElementEvent.Completed},
            {"open", ScenarioElementEvent.Open},
            {"close", ScenarioElementEvent.Close},
            {"enable", ScenarioElementEvent.Enable},
            {"show", ScenarioElementEvent.Show},
            {"remove", ScenarioElementEvent.Remove},
            {"add", ScenarioElementEvent.Add},
            {"OnItemCollected", ScenarioElementEvent.OnItemCollected}
        };

        tnd = new TNode();
        // Because both callbacks are bound to instance methods, every expression parsed by tnd
        // resolves names against this controller's state.
        tnd.OnCustomFunction = CustomFunctionCalculator;
        tnd.OnCustomAssign = CustomAssignator;

        // Bare variables in expressions live here and are shared by all records of this
        // controller.
        localVariables = new Dictionary<string, TNodeValue>();
    }

    /// <summary>
    /// Resolves a dynamic element during evaluation: bare variables come from localVariables,
    /// Event.ParamN from the running record's trigger, Obj.prop from the member registered as Obj,
    /// and Obj.method(...) is passed to that member. Function elements, unknown objects and other
    /// element types all yield 0.
    /// </summary>
    public TNodeValue CustomFunctionCalculator(TNodeDynamic dyn)
    {
        switch (dyn.type)
        {
            case TNodeElementType.TNTYPE_FUNCTION:
                {
                    // Nothing to do here for now, will reseve for special INTERNAL scenario functions if required
                    break;
                }
            case TNodeElementType.TNTYPE_VARIABLE:
                {
                    return GetLocalVariable(dyn.propertyName);
                }
            case TNodeElementType.TNTYPE_PROPERTY:
                {
                    string s = dyn.objectName;
                    // Standart scenario properties   
                    if (s == "Event")
                    {
                        // Only meaningful while currentRecord is set, during condition or action
                        // evaluation; at other times the parameter reads as 0.
                        return GetCurrentEventParameter(dyn.propertyName);
                    }
                    else
                    // Properties bundled to objects
                    if ((s != String.Empty) && (scenarioObjects.ContainsKey(s)) && (scenarioObjects[s] != null))
                    {
                        return scenarioObjects[s].GetScenarioVariable(dyn.propertyName);
                    }
                    break;
                }
            case TNodeElementType.TNTYPE_METHOD:
                {
                    // Standart function, it is working on scenario objects
                    string s = dyn.objectName;
                    if ((s != String.Empty) && (scenarioObjects.ContainsKey(s)) && (scenarioObjects[s] != null))
                    {
                        return scenarioObjects[s].CustomFunctionCall(dyn);
                    }
                    break;
                }
            default:
                {
                    return (TNodeValue)0;
                }
        }
        return (TNodeValue)0;
    }

    /// <summary>
    /// Handles assignment in expressions and returns the assigned value, so the assignment can
    /// serve as a result. A property on an unknown object, or any other element type, is stored
    /// nowhere, but the value is still returned.
    /// </summary>
    public TNodeValue CustomAssignator(TNodeDynamic dyn, TNodeValue value)
    {
        switch (dyn.type)
        {
            case TNodeElementType.TNTYPE_VARIABLE:
                {
                    // This should assign a local variable
                    return SetLocalVariable(dyn.propertyName, value);
                }
            case TNodeElementType.TNTYPE_PROPERTY:
                {
                    string s = dyn.objectName;
                    // Properties bundled to objects
                    if ((s != String.Empty) && (scenarioObjects.ContainsKey(s)) && (scenarioObjects[s] != null))
                    {
                        return scenarioObjects[s].SetScenarioVariable(dyn.propertyName, value);
                    }
                    break;
                }
            default:
                return value;
        }
        return value;

    }

    // Callback for TNode evaluation
    public TNodeValue GetCurrentEventParameter(string vname)
    {
        if (currentRecord != null)
        {
            // Only names of the form ParamN are positional, with Param1 being the first trigger
            // parameter. Example: a trigger with parameters (5, 7) gives Param2 = 7, while Param3
            // and Param0 give 0; every other name also gives 0.
            Match m = Regex.Match(vname, @"^Param(\d+)$");

            if (m.Success == true)
            {
                int n = 0;
                int.TryParse(m.Groups[1].Value, out n);
                if ((n >= 1) && (currentRecord.callerEvent.parameters.Count >= n))
                {
                    // The parameter node is evaluated at each read, so its value reflects state at
                    // evaluation time.
                    return currentRecord.callerEvent.parameters[n-1].Calculate();
                }
            } else
                switch (vname)
                {
                    default:
                        return 0.0f;
                }
        }
        return 0.0f;
    }

    public TNodeValue SetLocalVariable(string vname, TNodeValue v)
    {
        localVariables[vname] = v;
        return v;
    }

    /// <summary>
    /// Reading a variable that was never set stores a float 0 and returns it, so later reads see
    /// that same entry.
    /// </summary>
    public TNodeValue GetLocalVariable(string vname)
    {
        if (localVariables.ContainsKey(vname) == false)
        {
            localVariables[vname] = new TNodeValue();
            localVariables[vname].SetFloat(0.0f);
        }
        return localVariables[vname];
    }

    // Use this for initialization
    protected virtual void Start()
    {

    }

    // Update is called once per frame
    protected virtual void Update()
    {
        // delayedEvents stays null until Initialize runs, which guards both queues.
        if (delayedEvents != null)
        {
            // Several entries can become due in one frame, and all of them are processed in the
            // same Update.
            while (delayedEvents.Count > 0)
            {
                ScenarioRecord sr = delayedEvents.Peek();
                if (sr.delayedProcessTime <= Time.time) {
                    ProcessRecordEventNow(delayedEvents.Dequeue());
                } else
                    break;
            }

            // Add processing trigger with delay
            while (delayedTriggers.Count > 0)
            {
                // Same head-of-queue rule as for records: a trigger that is not yet due holds back
                // every trigger behind it.
                ScenarioTrigger st = delayedTriggers.Peek();
                if (st.delayedTriggerTime <= Time.time)
                {
                    st = delayedTriggers.Dequeue();
                    MakeTrigger(st);
                }
                else
                    break;
            }
        }
    }

    /// <summary>
    /// Leaves both delay queues and localVariables as they are, so pending delayed items still run
    /// after a Clear.
    /// </summary>
    public virtual void Clear()
    {
        records.Clear();
        scenarioObjects.Clear();
    }

    /// <summary>
    /// Registers a member under its map name and attaches this scenario to it. A second member with
    /// the same name is rejected with false and is not attached.
    /// </summary>
    public bool AddObject(IScenarioMember sm)
    {
        string n = sm.getMapName();
        if (scenarioObjects.ContainsKey(n) == false)
        {
            scenarioObjects.Add(n, sm);
            sm.AttachScenario(this);
            return true;
        }
        return false;
    }

    public IScenarioMember GetObject(string ident)
    {
        if (scenarioObjects.ContainsKey(ident))
            return scenarioObjects[ident];
        return null;
    }

    /// <summary>
    /// Unknown names map to ScenarioElementEvent.None instead of failing.
    /// </summary>
    public ScenarioElementEvent ParseEventType(string s)
    {
        if (eventDict.ContainsKey(s))
            return eventDict[s];
        return ScenarioElementEvent.None;
    }

    public void OnTriggerEvent(GameObject go, string mapName, ScenarioElementEvent eventType) {
        // Convenience overload with a zero delay, so the trigger is handled at once.
        OnTriggerEvent(go, mapName, eventType, (TNodeValue)0.0f);
    }

    // go is a source object that sends an event
    public void OnTriggerEvent(GameObject go, string mapName, ScenarioElementEvent eventType, ITNode delay)
    {
        // Goes through MakeDelayedTrigger, so the delay expression decides between handling the
        // trigger now and queuing it.
        MakeDelayedTrigger(new ScenarioTrigger(this, mapName, eventType, delay));
    }

    /// <summary>
    /// Notifies the target object first, then runs every enabled record listening for that object
    /// and event type. callerEvent is set for each record's evaluation, and a record queued with a
    /// delay keeps it until its actions run.
    /// </summary>
    public virtual void MakeTrigger(ScenarioTrigger st)
    {
        Debug.Log("Trigger Event: " + st.triggerObject + "." + st.triggerType.ToString());
        // The target member sees the event before any record reacts, so record conditions can
        // already observe what the member changed.
        if ((scenarioObjects.ContainsKey(st.triggerObject)) && (scenarioObjects[st.triggerObject] != null))
        {
            scenarioObjects[st.triggerObject].ReceiveScenarioEvent(st.triggerType, st.parameters);
        }
                
            // Check all records for correlation
        foreach (ScenarioRecord sr in records)
        {
            if ((sr.eventObject == st.triggerObject) && (st.triggerType == sr.eventType) && (sr.disabled == false))
            {
                sr.callerEvent = st;
                ProcessRecordEvent(sr);
                if (sr.delay < 0.01f)
                    sr.callerEvent = null;
            }
        }
    }

    /// <summary>
    /// The delay expression is evaluated once, at scheduling time, and a null delay counts as zero.
    /// Example: a delay of 2 at Time.time 30 queues the trigger as due at 32.
    /// </summary>
    public virtual void MakeDelayedTrigger(ScenarioTrigger st)
    {
        float delay = st.triggerDelay != null ? st.triggerDelay.Calculate().GetFloat() : 0.0f;

        if (delay < 0.01f) // Consider this as no delay
        {
            MakeTrigger(st);
        }
        else
        {
            st.delayedTriggerTime = Time.time + delay;
            delayedTriggers.Enqueue(st); // There can be severel delayed objects!
        }
    }

    // Reserved for overriders
    protected virtual void ProcessRecordEventNow(ScenarioRecord sr)
    {
        // Triggers go out first and may handle other records synchronously; then actions are
        // evaluated with currentRecord set so Event.ParamN resolves; the repeat count is updated
        // last.
        foreach (ScenarioTrigger st in sr.triggers)
        {
            MakeDelayedTrigger(st);
        }

        // Do scenario actions
        if (sr.actions != null)
        {
            currentRecord = sr;
            foreach (ITNode tn in sr.actions)
            {
                tn.Calculate();
            }
            currentRecord = null;
        }
            
        // Check if repeat ends.
        if (sr.repeatNum > 0) // We should decrease and disable it only if repeat was set
        {
            // repeatNum 0 means unlimited, and only positive counts run down. Example: repeatNum 2
            // runs twice, and the second run disables the record.
            sr.repeatNum--;
            if (sr.repeatNum <= 0)
            {
                sr.disabled = true;
                // The parent member is told to destroy itself only when no enabled record shares
                // it; sr is already disabled here, so it does not keep its own parent alive.
                bool killObject = true;
                foreach (ScenarioRecord d_sr in records)
                    if ((d_sr.parentObject != null) && (d_sr.parentObject == sr.parentObject) && (d_sr.disabled == false))
                    {
                        killObject = false;
                        break;
                    }
                    
                if ((killObject == true) && (sr.parentObject != null) && (sr.parentObject is IScenarioMember))
                {
                    sr.parentObject.ReceiveScenarioEvent(ScenarioElementEvent.Destroy, null);
                }
            }
        }
    }

    /// <summary>
    /// The condition is evaluated at trigger time with currentRecord set, and a record without a
    /// condition always passes. A delayed record is queued only if it passed, and its condition is
    /// not checked again when it runs.
    /// </summary>
    public void ProcessRecordEvent(ScenarioRecord sr)
    {
        currentRecord = sr;
        bool condValue = sr.condition != null ? sr.condition.Calculate() : true;
        currentRecord = null;

        if (condValue)
        {
            // Delayed Event
            if (sr.delay < 0.01f) // Consider this as no delay
            {
                ProcessRecordEventNow(sr);
            }
            else
            {
                // Enable delay processing
                sr.delayedProcessTime = Time.time + sr.delay;
                // Example: delay 1.5 at Time.time 20 schedules the record for 21.5.
                delayedEvents.Enqueue(sr);
            }
        }
    }

    /// <summary>
    /// Runs the first record whose ident matches, through the same condition and delay path. The
    /// disabled flag is not consulted here, and an empty ident does nothing.
    /// </summary>
    public void ProcessRecordEvent(string sr_ident)
    {
        Debug.Log("Looking for SR.ident = " + sr_ident);
        if (sr_ident.Length > 0)
        {
            foreach (ScenarioRecord sr in records)
            {
                Debug.Log("Checking: " + sr.ident);            
                if (sr.ident == sr_ident)
                {
                    Debug.Log("Found!");
                    ProcessRecordEvent(sr);
                    break;
                }
            }
        }
    }
}
