// Stand-in for Input.Touches' SwipeInfo: a swipe, used only as a parameter type.
public class SwipeInfo
{
}
