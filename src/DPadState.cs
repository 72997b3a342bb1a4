/// <summary>
/// Five on/off flags for directional pad directions and center, all cleared by Reset.
/// </summary>
public struct DPadState
{
	public bool up;
	public bool down;
	public bool left;
	public bool right;
	public bool center;
	public void Reset () {
		up = false;
		down = false;
		left = false;
		right = false;
		center = false;
	}
}
