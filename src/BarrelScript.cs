/*
 * A fuel barrel that refills the player's ship while the ship's polygon collider is inside its
 * trigger. Each frame it moves a rate-limited amount of fuel into the ship's MainController,
 * shrinks its fuel graphic to match, and plays its AudioSource only while fuel is flowing. Start
 * fetches the character from the main camera's MainScene, and the trigger checks depend on that
 * reference.
 */
using UnityEngine;

public class BarrelScript : MonoBehaviour {

	public GameObject fuelGfx ;
	public Vector3 fuelGfxOffset;
    public float maxFuelSpeed = 0.1f;
    public float fuelLevel = 1;
    public float startingY;

	public GameObject character;

    public bool underShip;
    private bool isSoundGoing;

    public void OnTriggerEnter2D(Collider2D other)
    {
        // Only the character's PolygonCollider2D counts, so other colliders on the character do
        // not set underShip.
        if(other == character.GetComponent<PolygonCollider2D>()){
            underShip =true;
        }
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        if (other == character.GetComponent<PolygonCollider2D>())
        {
            underShip = false;
        }
    }

    public void updateFuelLevel(float flv)
    {
        // Clamps the level to [0,1]. The graphic is scaled vertically by the level and shifted
        // from fuelGfxOffset toward startingY as it empties. For example, with offset y 0.5,
        // startingY -0.5 and level 0.5, the graphic sits at y 0.
        flv = Mathf.Min(Mathf.Max(flv, 0), 1);
        fuelLevel = flv;
        fuelGfx.GetComponent<Transform>().localScale = new Vector3(1, flv, 1);
        fuelGfx.GetComponent<Transform>().localPosition = fuelGfxOffset + new Vector3(0, (1 - flv) * (startingY - fuelGfxOffset.y), 0);
    }

    public void Initialize(MapObject mo, Transform gt)
    {
        // Places the barrel from map data with an extra -10.1 depth offset. The fuel graphic is
        // only updated later, in Start.
        mo.SetWorldTransform(gameObject.transform, mo.z + mo.getZOffset() + -10.1f);
        fuelLevel = mo.getPropertyFloat("fuelLevel", 1f);
    }

    void Start()
    {
        character = Camera.main.GetComponent<MainScene>().character;
        updateFuelLevel(fuelLevel);
    }

    void Update()
    {
        bool shouldSoundPlay = false;
        // Transfer happens only while the barrel holds at least 0.01 and the ship is below 0.98.
        // This stops endless tiny top-ups.
        if (underShip && fuelLevel >= 0.01f)
        {
            var scr = character.GetComponent<MainController>();
			if(scr.fuelLevel < 0.98f){
                // The amount moved is the smallest of the ship's remaining room, the barrel's fuel
                // and the per-frame rate. For example, with the ship at 0.9, the barrel at 0.5, a
                // rate of 0.1 and a frame time of 0.02, the amount is 0.002.
                float lv = Mathf.Min(1 - scr.fuelLevel, Mathf.Min(fuelLevel, maxFuelSpeed * Time.deltaTime));
                if (lv > 0)
                {
                    scr.setFuel(scr.fuelLevel + lv);
                    updateFuelLevel(fuelLevel - lv);
                    shouldSoundPlay = true;
                }
			}
        }
        // isSoundGoing remembers the previous frame, so Play and Stop are called only when the
        // flow starts or stops.
        if (shouldSoundPlay && !isSoundGoing)
        {
            GetComponent<AudioSource>().Play();
        }
        if (!shouldSoundPlay && isSoundGoing)
        {
            GetComponent<AudioSource>().Stop();
        }
        isSoundGoing = shouldSoundPlay;
    }
}
