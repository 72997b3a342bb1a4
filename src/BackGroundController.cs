/*
 * Scrolls a repeating textured background quad by shifting its material's texture offset.
 * CreateInstance loads the prefab from Resources, sets speed, position, autoscroll and camera,
 * then redraws. Start sizes the quad to texture pixels divided by ppu and sets the camera's
 * orthographic size. With autoscroll on, Update moves bkOffset against bkSpeed each frame. Redraw
 * wraps the offset into [-0.5, 0.5) and adds the character offset before applying it.
 */
using UnityEngine;
using UnityEngine.UI;


public class BackgroundController : MonoBehaviour
{
  
    public GameObject bkCamera;
    public Vector2 bkSpeed;
    public Vector2 bkOffset;
    public Vector2 bkCharacterPosition = new Vector2(0.0f, 0.0f);
    bool is_autoscroll;
    float basicHeight = 480;
    float ppu=32;

    public static BackgroundController CreateInstance(Transform parent, GameObject backgroundCamera,
        Vector2 initialPosition, Vector2 initialSpeed, bool isAutomove)
    {
        var go = Instantiate((GameObject)Resources.Load("ItemPrefabs/BackGround"),
            new Vector3(0, 0, 60), Quaternion.identity, parent);

        var bkController = go.GetComponent<BackgroundController>();
        bkController.setSpeed(initialSpeed);
        bkController.setCoords(initialPosition);
        bkController.setAutoscroll(isAutomove);
        bkController.bkCamera = backgroundCamera;
        bkController.Redraw();

        return bkController;
    }

    void Start()
    {
        var sz = getTextureSize();


        gameObject.transform.localScale = new Vector3(sz.x / ppu, sz.y / ppu, 1);

        // Half of basicHeight in world units: 480/2/32 gives an orthographic size of 7.5.
        bkCamera.GetComponent<Camera>().orthographicSize = basicHeight / 2.0f / ppu;
        Debug.Log("Set Orthosize = " + ((basicHeight / 2.0f / ppu).ToString()));

        // Repeat wrapping is needed because offsets in Redraw show the texture tiled.
        gameObject.GetComponent<MeshRenderer>().material.mainTexture.wrapMode = TextureWrapMode.Repeat;
    }

    void Update()
    {
        if (is_autoscroll)
        {


            bkOffset = bkOffset - bkSpeed * Time.deltaTime;


            Redraw();
        }
    }

    public void Redraw()
    {


        bkOffset.x = bkOffset.x - Mathf.Floor(bkOffset.x+0.5f);
        bkOffset.y = bkOffset.y - Mathf.Floor(bkOffset.y + 0.5f);

        
        gameObject.GetComponent<MeshRenderer>().material.mainTextureOffset = bkOffset + bkCharacterPosition;
    }

    public void setAutoscroll(bool isAutoscroll)
    {
        is_autoscroll = isAutoscroll;
    }

    public void setCoords(Vector2 coords)
    {
        bkOffset = coords;
        Redraw();
    }

    public void setCharacterCoords(Vector2 coords)
    {
        // Scales character coordinates by 4096 and 2048 and then by ppu. For example, x = 4096
        // gives 32.
        bkCharacterPosition = new Vector2(coords.x/4096.0f*ppu, coords.y/2048.0f*ppu);
    }

    public void setCharacterCoords(Vector3 coords)
    {
        bkCharacterPosition = new Vector2(coords.x / 4096.0f * ppu, coords.y / 2048.0f * ppu);
    }

    public void setSpeed(Vector2 speed)
    {
        bkSpeed = speed;
    }


    public Vector2 getTextureSize()
    {
        
        return new Vector2(gameObject.GetComponent<MeshRenderer>().material.mainTexture.width, gameObject.GetComponent<MeshRenderer>().material.mainTexture.height);
    }

    public Vector2 getTextureSizeScaled()
    {
        // Scales by the screen height relative to the 480 base height. A 960-pixel-high screen
        // doubles the texture size.
        float scaleRatio = Screen.height/basicHeight;

        
        return getTextureSize() * scaleRatio; 
    }
}
