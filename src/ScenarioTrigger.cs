/*
 * Describes one scenario trigger: an object name, an event kind, an optional delay expression and
 * parameters. The tree constructor reads these from a parsed expression, where a top OR node puts
 * the delay on its left and the event reference on its right. A NONE node holds only the event
 * reference.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScenarioTrigger
{
	private BaseScenarioController parentScenario;
	
	public string triggerObject = string.Empty;
	public ScenarioElementEvent triggerType = ScenarioElementEvent.None;
	public ITNode triggerDelay = null;
    public float delayedTriggerTime;
	public List<ITNode> parameters = new List<ITNode>();
	
	public ScenarioTrigger(BaseScenarioController sc, string obj, ScenarioElementEvent type, ITNode delay)
	{
		parentScenario = sc;
		triggerObject = obj;
		triggerType = type;
		triggerDelay = delay;
		parameters.Clear();
	}
	
	/// <summary>
	/// parameters keeps the list passed in, so later changes to that list show up here.
	/// </summary>
	public ScenarioTrigger(BaseScenarioController sc, string obj, ScenarioElementEvent type, ITNode delay, List<ITNode> strlist)
	{
		parentScenario = sc;
		triggerObject = obj;
		triggerType = type;
		triggerDelay = delay;
		parameters = strlist;
	}
	
	/// <summary>
	/// Leaves parentScenario null, so isValid returns false until it is set some other way.
	/// </summary>
	public ScenarioTrigger()
	{
	}

	public ScenarioTrigger(BaseScenarioController sc, ITNode tn)
	{
		parentScenario = sc;
		if( tn.GetType() == typeof(TNodeNode) )
		{
			TNodeNode ntop = (TNodeNode)tn;
			if (ntop.op == TNodeElementType.TNTYPE_BITWISE_OR)
			{
				triggerDelay = ntop.element1;
				// The cast throws InvalidCastException if element2 is not a TNodeDynamic.
				ParseTriggerFromTNodeDynamic((TNodeDynamic)ntop.element2);
			}
			else if (ntop.op == TNodeElementType.TNTYPE_NONE && ntop.element1 != null && ntop.element1.GetType() == typeof(TNodeDynamic))
			{
				triggerDelay = null;
				ParseTriggerFromTNodeDynamic((TNodeDynamic)ntop.element1);
			}
			else
			{
                Debug.LogWarning("Wrong trigger format, when top is NONE, element1 should not be null");
            }
		}
		else
		{
			Debug.LogWarning("Wrong trigger format, top should be TNodeNode");
		}
	}
	
	protected void ParseTriggerFromTNodeDynamic(TNodeDynamic tnd)
	{
		if( tnd != null )
		{
			if( tnd.type == TNodeElementType.TNTYPE_PROPERTY ||
			    tnd.type == TNodeElementType.TNTYPE_METHOD )
			{
				triggerObject = tnd.objectName;
				if( parentScenario != null )
				{
					// The event name is resolved only with a parent scenario; without one,
					// triggerType stays None.
					triggerType = parentScenario.ParseEventType(tnd.propertyName);
					if( triggerType == ScenarioElementEvent.None )
					{
						Debug.LogWarning("Unregistered trigger type ("+tnd.propertyName+")");
					}
				}
				if( tnd.type == TNodeElementType.TNTYPE_METHOD )
				{
					// Method parameters refer to the node's own list, not to a copy.
					parameters = tnd.parameters;
				}
				else
				{
					parameters.Clear();
				}
			}
			else
			{
				Debug.LogWarning("Wrong trigger format, can be PROPERTY or METHOD only");
			}
		}
		else
		{
			Debug.LogWarning("Wrong trigger format, can not be null");
		}
	
	}
	
	public bool isValid()
	{
		// Valid only with a parent scenario, a non-empty object name and a known event type.
		if( parentScenario != null && triggerObject != string.Empty && triggerType != ScenarioElementEvent.None )
		{
			return true;
		}
		return false;
	}
}
