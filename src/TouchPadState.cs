/*
 * Tracks a drag from pointer down to pointer up and estimates its speed in canvas units per
 * second. OnPointerDown seeds every sample slot, and OnUpdate must run each frame to add a sample
 * from the mouse position while dragging. GetCurrentSpeed returns the average of the sample slots
 * multiplied by velocityCoeff.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchPadState {

	public Vector2 currentSpeed = new Vector2(0, 0);
	private const int maxSpdLen = 20;
	public Vector2 initPos;
	public Vector2 lastPos;
	private int curSpdPtr;
	/// <summary>
	/// Ring of the last 20 samples; averaging all slots lets the seeded values fade out over 20
	/// updates.
	/// </summary>
	public Vector2[] spdBuf;
	protected Vector2 avgSpeed;
	public bool isDragging;
	public bool isCharging;
	public float nowTime;
	public float prevSampleTime;
	public float velocityCoeff = 100;

	public TouchPadState() {
		spdBuf = new Vector2[maxSpdLen];
	}

	public void OnUpdate() {
		//touch processing
		if (isDragging) {
			Vector3 dragEnd = Input.mousePosition;
			Vector2 posScreen = new Vector2(dragEnd.x, dragEnd.y);
			// Divides by the canvas scale to turn screen pixels into canvas units.
			Vector2 posCanvas = posScreen / GameControl.control.currentCanvasScale;
			nowTime = Time.realtimeSinceStartup;
			float delta = nowTime - prevSampleTime;
			// No time has passed since the last sample (the press came in this frame): the move is
			// measured with the next one.
			if (delta <= 0f)
				return;
			prevSampleTime = nowTime;
			// Example: moving 10 units in 0.02 s gives a sample of 500.
			currentSpeed = (posCanvas - lastPos) / delta;
			AddSpeedSample (currentSpeed);
			lastPos = posCanvas;
		}
	}

	protected Vector2 GetAvgSpeed() {
		return avgSpeed;
	}
	protected Vector2 AddSpeedSample(Vector2 v) {
		// The index moves before the write, so it wraps from 19 to 0.
		curSpdPtr++;
		if (curSpdPtr >= maxSpdLen) {
			curSpdPtr = 0;
		}
		spdBuf[curSpdPtr] = v;
		Vector2 average = new Vector2(0, 0);
		for(int i=0; i<maxSpdLen; i++) {
			average += spdBuf[i];
		}
		// Example: with every slot at zero, one sample of 500 gives an average of 25.
		avgSpeed = average / maxSpdLen;
		return avgSpeed;
	}

	public void ResetSpeed() {
		SetSpeed(Vector2.zero);
	}

	public void SetSpeed(Vector2 v) {
		for(int i=0; i<maxSpdLen; i++) {
			spdBuf[i] = v;
		}
		avgSpeed = v;
	}
	//this function processes when mouse left button down
	public void OnPointerDown(BaseEventData eventData, Vector2 velocity)
	{
		PointerEventData pointerData = (PointerEventData)eventData;
		// The seed is stored divided by velocityCoeff, and GetCurrentSpeed multiplies it back, so
		// a seed of 100 is stored as 1 and read as 100.
		SetSpeed (velocity / velocityCoeff);
		isCharging = false;
		initPos = pointerData.position / GameControl.control.currentCanvasScale;
		lastPos = initPos;
		isDragging = true;
		prevSampleTime = Time.realtimeSinceStartup;
	}

	//this function processes when mouse left button up
	public void OnPointerUp(BaseEventData eventData)
	{
		isCharging = false;
		initPos = new Vector2 (0, 0);
		lastPos = initPos;
		isDragging = false;
	}

	public bool IsControlling() {
		return isDragging;
	}

	public Vector2 GetCurrentSpeed() {
		return avgSpeed * velocityCoeff;
	}
}
