/*
 * Scrolls a sprite's texture region vertically on a monitor mesh. Initialize reads the scroll
 * speed from the map object and maps the material onto the sprite's UV rectangle. Update then
 * shifts the texture offset down by a fraction of that rectangle's height, wrapping each cycle.
 */
using UnityEngine;

public class MonitorController : MonoBehaviour
{
	
	public GameObject scr;
    public Sprite sprData;
	
	public Sprite[] frames;
	
	public float defaultSpeed = 0.5f;
	public int defaultIsRandom = 0;

	private float changeSpeed = 0.5f;	
	
	private float yoffset = 0.0f;
	
	private float textureRepeatInterval = 0.02f;

	// Use this for initialization
	void Start ()
	{
		

	}
	
	// Update is called once per frame
	void Update ()
	{
		// yoffset moves changeSpeed cycles per second and wraps in [0, 1); one cycle moves the
		// texture by a full region height.
		if( changeSpeed != 0f )
		{
			yoffset += changeSpeed * Time.deltaTime;
			if( yoffset >= 1.0f )
			{
				yoffset = Mathf.Repeat (yoffset, 1f);
			}

            Vector2[] coords = sprData.uv;
            Material[] mats = scr.GetComponent<MeshRenderer>().materials;
            if (mats.Length > 0)
            {
                mats[0].mainTextureOffset = new Vector2(coords[0].x, coords[1].y - yoffset * textureRepeatInterval);
            }	
		}
	}
	
	public void Initialize(MapObject mo, Transform gt)
	{
        // Only the material at index 0 is set up.
        mo.SetWorldTransform(this.gameObject.transform, mo.z + mo.getZOffset());
        changeSpeed = mo.getPropertyFloat("speed", defaultSpeed);
        mo.SetWorldTransform(this.gameObject.transform, mo.z + mo.getZOffset());

        yoffset = 0.0f;

        Vector2[] coords = sprData.uv;
        Material[] mats = scr.GetComponent<MeshRenderer>().materials;
        if (mats.Length > 0)
        {
            mats[0].mainTexture.wrapMode = TextureWrapMode.Clamp;
            mats[0].mainTextureOffset = new Vector2(coords[0].x, coords[1].y);
            // Scale and textureRepeatInterval both come from the sprite's UV rectangle, using
            // entries 0 and 1 of sprData.uv as its corners.
            mats[0].mainTextureScale = new Vector2(coords[1].x - coords[0].x, coords[0].y - coords[1].y);
        }
        textureRepeatInterval = coords[0].y - coords[1].y;
	}
}
