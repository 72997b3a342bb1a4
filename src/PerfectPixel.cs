/*
 * Camera controller that picks the orthographic size and pixels-per-unit from the screen height,
 * reruns that whenever the screen size changes, and publishes a UI canvas scale to GameControl. In
 * LateUpdate it eases an unrounded tracked position toward the target plus an upward offset, then
 * snaps the actual camera position to a 1/32-unit grid. The background camera gets the same
 * orthographic size.
 */
using UnityEngine;

public class PerfectPixel : MonoBehaviour {

	public float playerSpeed = 0.05f;
	Vector3 Origin;
	Vector3 Diference;
	
	public float interpVelocity;
	public float minDistance;
	public float followDistance;
	public GameObject target;
	public Vector3 offset;
	Vector3 targetPos;
	/// <summary>
	/// This is kept unrounded so the easing is not disturbed by the pixel snapping applied to
	/// transform.position.
	/// </summary>
	Vector3 tCameraPos; //target camera position

	public GameObject skyObject;
	public Vector3 skyOffset;
	
	public GameObject bgcamera;
    public GameObject bgObject;
    public Vector3 bgOffset;
    public float bgPositionX; // dependent from level

    public int referenceOrthographicSize;
	public float referencePixelsPerUnit;

	public GameObject mainCanvas;
    int lastSize;
    int lastWidth;
    public float camera_ppu = 32;

    public float estimatedOrt = 7.5f;

    void Start() {
		setUpPosition();
		UpdateOrthoSize();
	}

    /// <summary>
    /// Only stores the value.
    /// </summary>
    public void setBackgroundPositionX(float x)
    {
        bgPositionX = x;
    }

    /// <summary>
    /// Starts at 32 ppu. If that gives an ortho size below 7.5, the size is held at 7.5 and ppu
    /// shrinks; if above 18, ppu becomes 64. For example, height 400 gives 6.25, so ppu becomes
    /// 400/15≈26.7. Height 1440 gives 22.5, so ppu becomes 64 and the size 11.25.
    /// </summary>
    void UpdateOrthoSize()
	{
        float height = Screen.height;
        lastSize = Screen.height;
        lastWidth = Screen.width;
        camera_ppu = 32;
        float ort = height / (camera_ppu * 2.0f);
        if (ort < 7.5f)
        {
            ort = 7.5f;
            camera_ppu = height / (ort * 2.0f);
        }
        else if(ort > 18)
        {
            camera_ppu = 64;
            ort = height / (camera_ppu * 2.0f);
        }
        GetComponent<Camera>().orthographicSize = ort;
        bgcamera.GetComponent<Camera>().orthographicSize = ort;

        // update canvas size
        Vector2 targetResolution = new Vector2(800, 480);
        // The canvas scale is the smaller of width/800 and height/480. For example, 1600x480 gives
        // min(2,1)=1.
        float scale = Mathf.Min(((float)Screen.width) / targetResolution.x, ((float)Screen.height) / targetResolution.y);
        GameControl.control.currentCanvasScale = scale;
    }
	
	void Update () {
        // The orthographic size depends on the height, and the canvas scale on the width as well.
        if(lastSize != Screen.height || lastWidth != Screen.width)
        {
            UpdateOrthoSize();
        }
    }

	public void setUpPosition() {
		if (target) {
            // The upward offset is a sixth of the visible height, since Screen.height/ppu equals
            // twice the ortho size. With ortho 7.5 that is 15/6=2.5 units. Start calls this before
            // UpdateOrthoSize, so it uses the default camera_ppu.
            var t_off = new Vector3(0, Screen.height / camera_ppu / 6.0f, 0);
            tCameraPos = target.transform.position + t_off;
		}
	}

	void LateUpdate() 
	{
		if(target) {
            var t_off = new Vector3(0, Screen.height / camera_ppu / 6.0f, 0);
            var targ_pos = target.transform.position + t_off;
			Vector3 posNoZ = tCameraPos;
			posNoZ.z = targ_pos.z;
			
			Vector3 diff = targ_pos - posNoZ;
			
			// Speed grows with distance (5 units/s per unit of gap). The step is then blended
			// halfway toward the stepped point plus offset, giving a smooth follow that slows near
			// the target.
			interpVelocity = diff.magnitude * 5f;
			
			targetPos = tCameraPos + (diff).normalized * interpVelocity * Time.deltaTime; 
			tCameraPos = Vector3.Lerp( tCameraPos, targetPos + offset, 0.5f);
			
			Vector3 tmpPos = tCameraPos;
			// Floors x and y to multiples of 1/32 and keeps the camera's own z. For example, 1.04
			// becomes floor(33.28)/32=1.03125.
			tmpPos.x = Mathf.Floor(tmpPos.x * 32) / 32;
			tmpPos.y = Mathf.Floor(tmpPos.y * 32) / 32;
            tmpPos.z = transform.position.z;
			transform.position = tmpPos;
        }
	}
}
