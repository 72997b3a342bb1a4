// Stand-in for Input.Touches' Tap: a tap, used only as a parameter type.
public class Tap
{
}
