// Stand-in for Easy Touch Controls' ETCAxis: one axis of an on-screen control, whose value the host's drag command sets.

public class ETCAxis
{
	public float axisValue;
}
