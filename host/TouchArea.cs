// A touch area as a scene wires it (what Easy Touch's drag area calls): a touch, then the pointer's move each frame in pixels.
using UnityEngine;
using UnityEngine.Events;

public class TouchArea : MonoBehaviour
{
	public UnityEvent onTouch = new UnityEvent();
	public UnityEvent<Vector2> onMove = new UnityEvent<Vector2>();
}
