// Stand-in for Input.Touches' IT_Gesture: the gesture events; nothing raises them here.
public static class IT_Gesture
{
	public delegate void ChargeStartHandler(ChargedInfo cInfo);
	public delegate void ChargingHandler(ChargedInfo cInfo);
	public delegate void ChargeEndHandler(ChargedInfo cInfo);
	public delegate void DraggingStartHandler(DragInfo dragInfo);
	public delegate void DraggingHandler(DragInfo dragInfo);
	public delegate void DraggingEndHandler(DragInfo dragInfo);

	public static event ChargeStartHandler onChargeStartE;
	public static event ChargingHandler onChargingE;
	public static event ChargeEndHandler onChargeEndE;
	public static event DraggingStartHandler onDraggingStartE;
	public static event DraggingHandler onDraggingE;
	public static event DraggingEndHandler onDraggingEndE;
}
