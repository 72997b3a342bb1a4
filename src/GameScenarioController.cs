/*
 * Builds scenario records from dialog data, so that an intercom message is shown and removed when
 * a named event occurs; everything else behaves as in the base scenario.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

// This scenario controller is focused on Game scenario for dialogs purposes.
// Also can be inherited to be more specific

// Does NOT work with game items, works with dilogs only.

public class GameScenarioController : BaseScenarioController
{
    public GameScenarioController()
    {
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Clear()
    {
        base.Clear();
    }   

    /// <summary>
    /// Creates one record per dialog, owned by the intercom member and added to records, and
    /// returns the intercom. With repeatNum 1 the record is disabled after firing once, and the
    /// intercom receives Destroy once none of its records is enabled.
    /// </summary>
    public IScenarioMember CreateElementFromDialog(DialogData dd, Intercom icom)
    {
        string icomName = icom.getMapName();
        IScenarioMember icomSM = icom;

        Dictionary<int, ScenarioRecord> drl = new Dictionary<int, ScenarioRecord>();

        {
            int drNum = 1;
            ScenarioRecord sr_d;
            if (drl.ContainsKey(drNum))
                sr_d = drl[drNum];
            else
            {
                sr_d = new ScenarioRecord();     
                drl.Add(drNum, sr_d);
            }
            string eventName = dd.eventName;
            // A name containing a dot names its object. Without a dot, the intercom is the object
            // and the whole name is the event type, since dotIndex + 1 is then 0. Example:
            // "door.open" gives object "door" and type Open.
            int dotIndex = eventName.IndexOf('.');

            if (dotIndex < 0)
                sr_d.eventObject = icomName;
            else
                sr_d.eventObject = eventName.Substring(0, dotIndex);
            sr_d.eventType = ParseEventType(eventName.Substring(dotIndex + 1));
            // Example: with mission_id "m2", "#mission.success" targets the member "m2_mission".
            if (sr_d.eventObject == "#mission")
                sr_d.eventObject = dd.mission_id + "_mission";
            sr_d.ident = "DialogMessage_" + dd.ident;
            sr_d.message = sr_d.message_ru = String.Empty;
            sr_d.repeatNum = 1;            
            sr_d.delay = dd.delay;
            // These two built-in triggers run before the dialog's own triggers, and both pass the
            // dialog ident as the first parameter.
            sr_d.triggers.Add(new ScenarioTrigger(this, "Intercom", ScenarioElementEvent.Show, (TNodeValue)0.0f, new List<ITNode>{(TNodeValue)dd.ident})); // show intercom with ident
            sr_d.triggers.Add(new ScenarioTrigger(this, "Intercom", ScenarioElementEvent.Remove, (TNodeValue)0.0f, new List<ITNode>{(TNodeValue)dd.ident}));
            foreach (string s in dd.triggers)
            {
                List<ITNode> ltn = tnd.ParseSequence(s.Replace("#mission.", dd.mission_id + "_mission."));
                foreach (ITNode itn in ltn)
                {
                    ScenarioTrigger st = new ScenarioTrigger(this, itn);
                    if (st.isValid())
                        sr_d.triggers.Add(st);
                    else
                        Debug.LogWarning("Error when parsing trigger! " + itn.ToXMLString());
                }
            }
            ScenarioCondition sc = new ScenarioCondition(this, icomName);
            // An empty condition string yields null, which ProcessRecordEvent treats as always
            // true; a ScenarioCondition without an expression would evaluate to false instead.
            sr_d.condition = sc.ParseFromString(tnd, dd.condition.Replace("#mission.", dd.mission_id + "_mission.")) ? sc : null;
            sr_d.spawners.Clear();
        }

        foreach (int n in drl.Keys)
        {
            drl[n].parentObject = icomSM;
            records.Add(drl[n]);
        }
        return icomSM;
    }

    // For Dialogs to trigger scenario
    public override void MakeTrigger(ScenarioTrigger st)
    {
        // Check all records for correlation
        base.MakeTrigger(st);
    }
        
    protected override void ProcessRecordEventNow(ScenarioRecord sr)
    {
        base.ProcessRecordEventNow(sr);
    }
}
