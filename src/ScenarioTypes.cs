using System.Collections.Generic;

/// <summary>
/// An object a scenario can address by its map name: it receives triggers, keeps variables
/// (Obj.var) and runs functions (Obj.f(...)).
/// </summary>
public interface IScenarioMember
{
	string getMapName();
	void AttachScenario(BaseScenarioController sc);
	// data is null for Destroy.
	void ReceiveScenarioEvent(ScenarioElementEvent ee, List<ITNode> data);
	TNodeValue SetScenarioVariable(string vname, TNodeValue v);
	TNodeValue GetScenarioVariable(string vname);
	TNodeValue CustomFunctionCall(TNodeDynamic dyn);
}

/// <summary>
/// Scenario events; the script keywords are in BaseScenarioController.eventDict. Destroy has no
/// keyword: it is sent to a record's parent object once all its records are spent.
/// </summary>
public enum ScenarioElementEvent
{
	None,
	Initialize,
	CharacterEnter,
	CharacterExit,
	Mined,
	ShipReceived,
	ShipSentBack,
	Success,
	Failed,
	GetTask,
	Completed,
	Open,
	Close,
	Enable,
	Show,
	Remove,
	Add,
	OnItemCollected,
	Destroy
}

/// <summary>
/// Section of a scenario file being read: event:, do:, condition:, trigger:, repeat:.
/// </summary>
public enum ScenarioFileArea
{
	None,
	Event,
	Do,
	Condition,
	Trigger,
	Repeat
}
