/*
 * Turns pointer drags into a drifting motion of a character. Drag samples feed a 50-slot ring
 * buffer of per-frame movement, and every frame the buffer's average moves the character's local
 * position. Drags start and stop through either the gesture handlers or the EventSystem pointer
 * handlers, which set the same fields. While a drag is active, Update also samples the mouse
 * itself. The average keeps moving the character after a drag ends, until a long enough charge
 * gesture clears the buffer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragTest : MonoBehaviour
{
	public GameObject character;
	public Vector2 currentSpeed = new Vector2(0, 0);	
	public Vector2 initPos;
	public Vector2 lastPos;
	public Vector2 vPos = new Vector2(0, 0);

	private int curSpdPtr;
	/// <summary>
	/// Ring buffer of samples, allocated in Start; AddSpeedSample and ResetSpeed need it to exist.
	/// </summary>
	public Vector2[] spdBuf;
	protected Vector2 avgSpeed;
	private const int maxSpdLen = 50;

	public bool isDragging = false;
	public bool isCharging = false;
	public float nowTime = 0;
	public float prevSampleTime = 0;
	
	// Use this for initialization
	void Start ()
	{
		spdBuf = new Vector2[maxSpdLen];
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isDragging) {
			Vector3 currentPos = Input.mousePosition;
			Vector2 cP = new Vector2(currentPos.x, currentPos.y);
			nowTime = Time.realtimeSinceStartup;
			float deltaTime = nowTime - prevSampleTime;
			prevSampleTime = nowTime;
			// Pixel change since the last sample, scaled by the real seconds between samples.
			// lastPos is updated only after the sample is added.
			currentSpeed = (cP - lastPos) * deltaTime;

			AddSpeedSample(currentSpeed);

			lastPos = cP;
		}

		// Outside a drag the last average stays in force, so the character keeps drifting.
		Vector2 finalSpd = GetAvgSpeed();

		vPos += finalSpd / Time.deltaTime; 
		character.transform.localPosition = new Vector3(vPos.x, vPos.y, 0);
	}

	protected Vector2 GetAvgSpeed()
	{
		return avgSpeed;
	}

	protected Vector2 AddSpeedSample(Vector2 v)
	{
		// The pointer advances before writing, so the first sample lands in slot 1 and slot 0 is
		// filled only after wrapping.
		curSpdPtr++;
		if (curSpdPtr >= maxSpdLen) {
			curSpdPtr = 0;
		}
		spdBuf[curSpdPtr] = v;

		Vector2 sum = new Vector2(0, 0);
		for (int ii = 0; ii < maxSpdLen; ii++) {
			sum += spdBuf[ii];
		}

		// Divides by all 50 slots, including ones never written, so the average ramps up: one
		// sample of (100, 0) with the rest zero gives (2, 0).
		avgSpeed = sum / maxSpdLen;

		return avgSpeed;
	}

	protected void ResetSpeed()
	{
		for (int ii = 0; ii < maxSpdLen; ii++) {
			spdBuf[ii] = new Vector2(0, 0);
		}
		avgSpeed = new Vector2(0, 0);
	}

	void OnEnable()
	{
	}

	/// <summary>
	/// Only unsubscribes; nothing subscribes these handlers, and removing an absent
	/// handler is a no-op.
	/// </summary>
	void OnDisable()
	{
		// unsubcribe events when the game object is disabled
		// if you subscribe to events via code then it is good practice to unsubscribe when the object is disabled

		IT_Gesture.onChargeStartE -= OnChargeStart;
		IT_Gesture.onChargingE -= OnCharging;
		IT_Gesture.onChargeEndE -= OnChargeEnd;
		IT_Gesture.onDraggingStartE -= OnDraggingStart;
		IT_Gesture.onDraggingE -= OnDragging;
		IT_Gesture.onDraggingEndE -= OnDraggingEnd;
	}

	void OnDraggingStart(DragInfo di)
	{
		Debug.Log("Start Drag! " + di.pos);
		isCharging = false;
		
		initPos = di.pos;
		lastPos = di.pos;
		isDragging = true;
		prevSampleTime = Time.realtimeSinceStartup;
	}

	void OnDragging(DragInfo di)
	{
		isCharging = false;

		if (isDragging) {
			Vector2 currentPos = di.pos;
			nowTime = Time.realtimeSinceStartup;
			float deltaTime = nowTime - prevSampleTime;
			prevSampleTime = nowTime;
			currentSpeed = (currentPos - lastPos) * deltaTime;
			
			AddSpeedSample(currentSpeed);
			lastPos = currentPos;
		}
		
	}

	void OnDraggingEnd(DragInfo di)
	{
		isCharging = false;
		Debug.Log("End Drag! " + di.pos);
		initPos = new Vector2(0, 0);
		lastPos = initPos;
		isDragging = false;
	}

	void OnChargeStart(ChargedInfo ci)
	{
		if (!isDragging) {
			Debug.Log("Charge Start! " + ci.pos);
			isCharging = true;
		}
		else {
			isCharging = false;
		}
	}
	
	void OnCharging(ChargedInfo ci)
	{
		if (isCharging) {
			Debug.Log("Charging! " + ci.pos);

			// reset speed when it charges up atleast 10%
			if (ci.percent > 0.1f) {
				// Clearing isCharging afterwards stops later OnCharging calls of the same charge
				// from resetting again.
				ResetSpeed();
				isCharging = false;
			}
		}
	}
	
	void OnChargeEnd(ChargedInfo ci)
	{
		if (isCharging) {
			Debug.Log("Charge End! " + ci.pos);
			isCharging = false;  
		}

	}

	public void OnPointerDown(BaseEventData eventData)
	{
		Debug.Log("ET Pointer Down = " + ((PointerEventData)eventData).position);

		PointerEventData ptr = (PointerEventData)eventData;

		isCharging = false;
		
		initPos = ptr.position;
		lastPos = ptr.position;
		isDragging = true;
		prevSampleTime = Time.realtimeSinceStartup;
	}
	
	public void OnPointerUp(BaseEventData eventData)
	{
		Debug.Log("ET Pointer Up = " + ((PointerEventData)eventData).position);

		PointerEventData ptr = (PointerEventData)eventData;
		
		isCharging = false;
		initPos = new Vector2(0, 0);
		lastPos = initPos;
		isDragging = false;
	}
}
