/*
 * Loads scenario records from a text resource and builds their parts through the shared TNode
 * parser. The text is scanned line by line. The labels event, do, condition, trigger and repeat
 * start sections, and line and block comments are removed. Each section's remaining text is
 * collected until the next label or the end of input, then handed to SetPropertyFromString. Each
 * event label starts a new record, which is kept only if ScenarioRecord.isValid accepts it after
 * its sections are applied. Clear also binds the main scene and the player character from the main
 * camera.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using System.Globalization;

public class ScenarioController : BaseScenarioController
{
    public MainScene mainScene;
    public GameObject character;    
    
    /// <summary>
    /// Section whose text is being collected; set at each label and read when that section is
    /// flushed.
    /// </summary>
    protected ScenarioFileArea sfa; // Helps us to learn file parts

    public ScenarioController()
    {
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Clear()
    {
        base.Clear();
        // Rebound on every Clear, so the fields follow the camera's current MainScene.
        mainScene = Camera.main.GetComponent<MainScene>();
        character = mainScene.character;
    }

    public bool ReadFromFile(string filename)
    {
        return ReadFromFile(filename, true);
    }


    /// <summary>
    /// With isClear false, records are appended to those already loaded. Returns false only when no
    /// resource exists at maps/&lt;filename&gt;.txt.
    /// </summary>
    public bool ReadFromFile(string filename, bool isClear)
    {
        if (isClear == true)
            Clear();
        string resourcePath = "maps/" + filename + ".txt";
        string txt = GameControl.control.ReadTextResource(resourcePath);

        if (txt == null)
        {
            Debug.Log("No scenario resource found: '" + resourcePath + "'");
            return false;
        }
        else
        {
            sfa = ScenarioFileArea.None;
            string txtPart = String.Empty;
            bool commentFound = false;
            ScenarioRecord sr = null;

            // The split drops empty lines; every other line is kept as it is.
            string[] fileLines = txt.Split(new string[]{"\n"}, StringSplitOptions.RemoveEmptyEntries);
            foreach (string _line in fileLines)
            {
                string line = _line;
                bool commentHasOpenTerminator = true;
                if (commentFound)
                {
                    commentHasOpenTerminator = false;
                    int di = line.IndexOf("*/");
                    if (di < 0)
                        continue;
                    else
                    {
                        line = line.Substring(di + 2);
                        commentFound = false;
                    }
                }

                if (commentHasOpenTerminator == true)
                {
                    // The label is the text before the first colon, matched exactly; a line with
                    // an unknown label, such as "x: 1", is kept whole as section text.
                    int di = line.IndexOf(':');
                    if (di >= 0)
                    {
                        switch (line.Substring(0, di))
                        {
                            case "event":
                                {
                                    // Flushes the open section into the finished record and keeps
                                    // that record only if it is valid, then starts a new one.
                                    if (sr != null)
                                    {
                                        SetPropertyFromString(sr, sfa, txtPart);
                                        if (sr.isValid())
                                            records.Add(sr);
                                    }
                                    sr = new ScenarioRecord();
                                    sfa = ScenarioFileArea.Event;
                                    txtPart = String.Empty;
                                    line = line.Substring(di + 1);
                                    break;
                                }
                            case "do":
                                {
                                    // Text gathered before the first event label has no record and
                                    // is discarded here.
                                    if (sr != null)
                                    {
                                        SetPropertyFromString(sr, sfa, txtPart);                                    
                                    }
                                    sfa = ScenarioFileArea.Do;
                                    txtPart = String.Empty;
                                    line = line.Substring(di + 1);
                                    break;
                                }
                            case "condition":
                                {
                                    if (sr != null)
                                    {
                                        SetPropertyFromString(sr, sfa, txtPart);
                                    }
                                    sfa = ScenarioFileArea.Condition;
                                    txtPart = String.Empty;
                                    line= line.Substring(di+1);
                                    break;
                                }
                            case "trigger":
                                {
                                    if (sr != null)
                                    {
                                        SetPropertyFromString(sr, sfa, txtPart);
                                    }
                                    sfa = ScenarioFileArea.Trigger;
                                    txtPart = String.Empty;
                                    line = line.Substring(di + 1);
                                    break;
                                }
                            case "repeat":
                                {
                                    if (sr != null)
                                    {
                                        SetPropertyFromString(sr, sfa, txtPart);
                                    }
                                    sfa = ScenarioFileArea.Repeat;
                                    txtPart = String.Empty;
                                    line = line.Substring(di + 1);
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                }
            
                bool recur = false;

                do
                {
                    recur = false;
                    int sf = line.IndexOf("//");
                    int bi = line.IndexOf("/*");
                    if ((sf >= 0) && (bi >= 0) && (sf < bi) || (sf >= 0) && (bi < 0))
                    {
                        line = line.Substring(0, sf);
                        break;
                    }
                    else
                    if ((sf >= 0) && (bi >= 0) && (bi < sf) || (bi >= 0) && (sf < 0))
                    {
                        recur = true;
                        int closeTerm = line.IndexOf("*/", bi + 2);
                        if (closeTerm >= 0)
                            line = line.Substring(0, bi) + line.Substring(closeTerm + 2);
                        else
                        {
                            line = line.Substring(0, bi);
                            commentFound = true;
                            break;
                        }
                    }
                } while(recur == true);

                // Each kept line is appended with a newline, so a section spanning several lines
                // reaches the parser as one string.
                if (line.Length > 0)
                    txtPart = txtPart + line + "\n";
                          
            }
            // The last record is flushed at the end of input, since no later event label will
            // close it.
            if (sr != null)
            {
                SetPropertyFromString(sr, sfa, txtPart);
                if (sr.isValid())
                    records.Add(sr);
                sr = null;
            }
            Debug.Log("Total " + records.Count + " scenario records added.");            
            return true;
        }
    }

    // Parses scenario event Area and adds it to Scenario List
    public bool SetPropertyFromString(ScenarioRecord srt, ScenarioFileArea sfa, string areaStr)
    {
        // Applies one section's text to a record. Event reports whether an event target was
        // recognized, Repeat reports whether an expression was present, None gives false, and the
        // other sections give true.
        switch (sfa)
        {
            case ScenarioFileArea.Event:
                {
                    float delay = 0.0f;
                    areaStr = areaStr.Trim();
                    // An optional delay in seconds comes before |, parsed with the invariant
                    // culture. Example: "2.5|Door.open" gives delay 2.5, object Door and type
                    // Open; an unparsable delay becomes 0.
                    int divider = areaStr.IndexOf('|');
                    if (divider >= 0)
                    {
                        if (float.TryParse(areaStr.Substring(0, divider), NumberStyles.Float, CultureInfo.InvariantCulture, out delay) == false)
                            delay = 0.0f;
                        areaStr = areaStr.Substring(divider + 1);
                    }

                    bool isValid = false;
                    ITNode tn = tnd.ParseExpression(areaStr);
                    if (tn != null)
                    {                        
                        // Accepts a bare Object.event element, or a node holding one with no
                        // operator; any other expression leaves the record's target unset.
                        if (tn.GetType() == typeof(TNodeDynamic))
                        {
                            TNodeDynamic tdyn = (TNodeDynamic)tn;
                            if (tdyn != null)
                            {                                
                                srt.eventObject = tdyn.objectName;
                                srt.eventType = ParseEventType(tdyn.propertyName);
                                isValid = true;
                            }
                        }
                        else
                        if (tn.GetType() == typeof(TNodeNode))
                        {
                            TNodeNode tnn = (TNodeNode)tn;
                            if ((tnn.element1 != null) && (tnn.element1.GetType() == typeof(TNodeDynamic)) && (tnn.op == TNodeOperator.TNOP_NONE))
                            {
                                TNodeDynamic tdyn = (TNodeDynamic)tnn.element1;
                                srt.eventObject = tdyn.objectName;
                                srt.eventType = ParseEventType(tdyn.propertyName);
                                isValid = true;
                            }
                        }
                    }
                    // The delay is stored even when the target was not recognized.
                    srt.delay = delay;
                    return isValid;
                }
            case ScenarioFileArea.Do:
                {
                    srt.actions = tnd.ParseSequence(areaStr);
                    break;
                }
            case ScenarioFileArea.Condition:
                {
                    // An empty section still installs a condition without an expression, and
                    // ScenarioCondition.Calculate returns false for it.
                    ScenarioCondition sc = new ScenarioCondition(this, String.Empty);
                    sc.ParseFromString(tnd, areaStr);
                    srt.condition = sc;
                    return true;
                }
            case ScenarioFileArea.Trigger:
                {
                    // A later trigger section replaces the triggers gathered so far instead of
                    // adding to them; invalid triggers are logged and dropped.
                    srt.triggers.Clear();
                    List<ITNode> ltn = tnd.ParseSequence(areaStr);
                    Debug.Log("Parsed a trigger list = " + areaStr);
                    foreach (ITNode itn in ltn)
                    {
                        ScenarioTrigger st = new ScenarioTrigger(this, itn);
                        if (st.isValid())
                            srt.triggers.Add(st);
                        else
                            Debug.LogWarning(itn.ToXMLString());
                    }
                    break;
                }
            case ScenarioFileArea.Repeat:
                {
                    ITNode tn = tnd.ParseExpression(areaStr);
                    // An empty section keeps the record's repeat count.
                    if (tn == null)
                        return false;
                    // Evaluated once, at load. Negative counts become 0, which the base class
                    // treats as unlimited. Example: "repeat: 3" lets the record run three times.
                    int rp = tn.Calculate().GetInt();
                    srt.repeatNum = Mathf.Max(0, rp);
                    return true;
                }
            default:
                return false;
        }
        return true;
    }

    // For Scenario to trigger scenario
    protected override void ProcessRecordEventNow(ScenarioRecord sr)
    {
        base.ProcessRecordEventNow(sr);
    }
    
    // For Scenario to trigger scenario
    public override void MakeTrigger(ScenarioTrigger st)
    {
        // Check all records for correlation
        base.MakeTrigger(st);                
    }
}
