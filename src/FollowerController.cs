/*
 * Shows an edge-of-screen pointer toward a target that is off screen. Each frame it finds the
 * target's screen position, directly for a UI target or by projecting a world position through the
 * main orthographic camera. While that position is on screen the pointer is hidden. Otherwise it
 * is placed where the ray from the screen center meets a rectangle inset from the edges, and
 * rotated to face the target. It also shrinks from an enlarged start size over about 1.5 seconds,
 * and destroys itself once the target is gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class FollowerController : MonoBehaviour
{
	public GameObject target;
	public Color color = new Color(1, 1, 1);
	public float size = 1.0f;
	
	public bool isTargetUI = true;

	bool isShown = true;

	float initialSequenceMaxTime = 1.5f;
	public float initialSequenceStep = 1.0f;

	// Use this for initialization
	void Start()
	{
		isShown = true;
		SetSizeColor();
	}
	
	void SetSizeColor()
	{
		gameObject.GetComponent<Image>().color = new Color(color.r, color.g, color.b, isShown ? 1.0f : 0.0f);
		SetSize();
	}

	public void updateDesign()
	{
		SetSizeColor();
	}
	
	void SetSize()
	{
		float currSize = 8.0f * size;
		// The factor runs from 5 at step 1 down to 1 at step 0; with size 1 the scale starts at 40
		// and settles at 8.
		float initialSequenceCoeff = (initialSequenceStep * initialSequenceStep * 4.0f + 1.0f);
		float currScale = initialSequenceCoeff * currSize;
		gameObject.GetComponent<RectTransform>().localScale = new Vector3(currScale, currScale, 1);
	}

	// Update is called once per frame
	void Update()
	{
		float pixelsPerUnit = GameControl.control.ppu;
		
		GameObject gObj = gameObject;
		
		bool shown = isShown;


		if (gObj != null) {
			if (target == null) {
				Destroy(gObj);
				return;
			}
			
			Vector3 pos;

			if (isTargetUI) {
				pos = target.GetComponent<RectTransform>().position;
			}
			else {

				// Screen pixels per world unit: half the screen height over the orthographic size,
				// so 1080 pixels high with size 5 gives 108.
				float pixelsPerOrtho = ((Screen.height / 2.0f) / Camera.main.orthographicSize);
				pos = ((target.GetComponent<Transform>().position - Camera.main.transform.position) * pixelsPerOrtho)
				+ new Vector3(Screen.width / 2, Screen.height / 2, 0);
			}

			Vector3 middle = new Vector3(Screen.width / 2, Screen.height / 2, 0);

			// On screen, the pointer is parked at the center and hidden.
			if (pos.x >= 0 && pos.x < Screen.width && pos.y >= 0 && pos.y < Screen.height) {
				gObj.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
				shown = false;
			}
			else {
				shown = true;
				float halfW = Screen.width / 2;
				float halfH = Screen.height / 2;
				float awayFromScreenL = 35;
				float awayFromScreenB = 35;
				float awayFromScreenR = Screen.width - 35;
				float awayFromScreenT = Screen.height - 70;
				float x = 0;
				float y = 0;
				float z = 0;

				// area of corners between quarters
				float angBoundRight = Mathf.Atan2(awayFromScreenT - halfH, awayFromScreenR - halfW);
				float angBoundTop = Mathf.Atan2(awayFromScreenT - halfH, awayFromScreenL - halfW);
				float angBoundLeft = Mathf.Atan2(awayFromScreenB - halfH, awayFromScreenL - halfW);
				float angBoundBottom = Mathf.Atan2(awayFromScreenB - halfH, awayFromScreenR - halfW);

				float angScr = Mathf.Atan2(pos.y - halfH, pos.x - halfW);

				float pixelsScale = GameControl.control.currentCanvasScale;

				if ((angScr >= 0 && angScr < angBoundRight) || (angScr < 0 && angScr > angBoundBottom)) {
					x = awayFromScreenR;
					// On a vertical edge x is fixed and y follows the tangent; on a horizontal
					// edge x is found by dividing by the tangent.
					y = (awayFromScreenR - halfW) * Mathf.Tan(angScr) + halfH;
					// Screen pixels relative to the center are divided by the canvas scale to get
					// canvas-local units.
					gObj.GetComponent<RectTransform>().localPosition = (new Vector3(x, y, z) - middle) / pixelsScale;
				}
				else if (angScr >= angBoundRight && angScr < angBoundTop) {
					y = awayFromScreenT;
					x = (awayFromScreenT - halfH) / Mathf.Tan(angScr) + halfW;
					gObj.GetComponent<RectTransform>().localPosition = (new Vector3(x, y, z) - middle) / pixelsScale;
				}
				else if (angScr >= angBoundTop && angScr < Mathf.PI || (angScr < angBoundLeft && angScr > -Mathf.PI)) {
					x = awayFromScreenL;
					y = (awayFromScreenL - halfW) * Mathf.Tan(angScr) + halfH;
					gObj.GetComponent<RectTransform>().localPosition = (new Vector3(x, y, z) - middle) / pixelsScale;
				}
				else if (angScr >= angBoundLeft && angScr < angBoundBottom) {
					y = awayFromScreenB;
					x = (awayFromScreenB - halfH) / Mathf.Tan(angScr) + halfW;
					gObj.GetComponent<RectTransform>().localPosition = (new Vector3(x, y, z) - middle) / pixelsScale;
				}
				else {
					gObj.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
					shown = false;
				}

				gObj.GetComponent<RectTransform>().rotation = Quaternion.AngleAxis(angScr * Mathf.Rad2Deg, Vector3.forward);
			}

			
			if (initialSequenceStep > 0.01f) {

				initialSequenceStep -= (Time.deltaTime / initialSequenceMaxTime);
				if (initialSequenceStep < 0.01f) {
					initialSequenceStep = 0;
				}
				SetSize();
			}
			
			if (isShown != shown) {
				isShown = shown;
				// update only at transitions
				SetSizeColor();
			}
			
		}
	}


}
