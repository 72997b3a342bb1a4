/*
 * Holds one scenario entry: the object and event it listens for, its condition, delay and repeat
 * count, its triggers, actions and spawners, and fields for disabling and delayed processing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScenarioRecord
{
    public IScenarioMember parentObject;
    public string ident = string.Empty;
    public string eventObject = string.Empty;
    public ScenarioCondition condition;
    public ScenarioElementEvent eventType;
    public string message="";
    public string message_ru="";
    public float delay;
    public int repeatNum = 1;
    
    public List<ScenarioTrigger> triggers;
    public List<ITNode> actions;
    public List<ScenarioSpawner> spawners;
    
    public bool disabled;
    public float delayedProcessTime;
    public float delayedTriggerTime;
    
    public ScenarioTrigger callerEvent;
    
    /// <summary>
    /// All three lists start out empty, not null.
    /// </summary>
    public ScenarioRecord()
    {
        actions = new List<ITNode>();
        spawners = new List<ScenarioSpawner>();
        triggers = new List<ScenarioTrigger>();
    }
    
    public string getMessage()
    {
        return message;
    }
    
    public bool isValid()
    {
        // An entry counts as valid only with a real event type and a non-empty object name.
        if (eventType != ScenarioElementEvent.None && eventObject.Length > 0)
        {
            return true;
        }
        return false;
    }
}
