/*
 * Spawns a pickup under the scene's object root and sets its icon from the item library. A
 * separate collider component reports trigger contacts here. When the character's polygon collider
 * touches the pickup, the character's MainController is asked to collect the item. On success the
 * pickup plays its sound, shrinks over half a second and destroys itself. Every frame its sprite
 * colour also flashes in a wave that moves diagonally across the world.
 */
using UnityEngine;

public class CollectableItem : MonoBehaviour {
	/// <summary>
	/// Seconds the shrink takes from full size to removal.
	/// </summary>
	private const float destroyTimeMax = 0.5f;
	private const float initialScale = 0.1875f;

	private MainScene mainScene = null;

	public GameObject image;

	public delegate void OnEventHandler(GameObject go, string name, ScenarioElementEvent ee);
	public event OnEventHandler OnEvent;

	LibItem libItem;

	bool isItemCollected = false;

	/// <summary>
	/// Negative means not shrinking; collecting sets it to 1, and Update lowers it until it reaches
	/// 0.01. At 60 fps each frame subtracts (1/60)/0.5 ≈ 0.033, so the shrink lasts about 30
	/// frames.
	/// </summary>
	float destroyStep = -1;

	void Update() {
		if (destroyStep > 0.01f) {
			float sc = destroyStep * initialScale;
			transform.localScale = new Vector3(sc, sc, 1);
			destroyStep -= Time.deltaTime / destroyTimeMax;
			if (destroyStep <= 0.01f) {
				Destroy(gameObject);
			}
		}
		this.doHighlight();
    }

	Color usualColor = MyColor.fromHexAlpha(0x91A100FF);
	Color highlightColor = MyColor.fromHexAlpha(0xFFFFFFFF);
	Color oldColor = Color.black;

	void doHighlight() {
		// The phase wraps every 2 seconds, and the position offset makes the flash sweep
		// diagonally; the highlight shows only while ff is at most 0.05, about 0.1 s per cycle.
		float ff = Mathf.Repeat((transform.position.x - transform.position.y) / 10f + Time.time * 0.5f, 1f);
		Color newColor;
		if (ff > 0.05f) {
			newColor = usualColor;
		} else {
			newColor = highlightColor;
		}
		// oldColor starts black, so the first frame always sets the colour; after that the
		// renderer is touched only when the colour changes.
		if (oldColor != newColor) {
			oldColor = newColor;
			GetComponent<SpriteRenderer>().color = newColor;
		}
	}

	public void MyTriggerEnter2D(Collider2D other) {
		// isItemCollected stops a second collection while the item is already shrinking.
		if (!isItemCollected && mainScene != null && mainScene.character != null) {
			if (other == mainScene.character.GetComponent<PolygonCollider2D>()) {
				bool ok = mainScene.character.GetComponent<MainController>().CollectItem(libItem);
				if (ok) {
					isItemCollected = true;
					GetComponent<AudioSource>().Play();
					destroyStep = 1;
				}
			}
		}
	}
	public void MyTriggerExit2D(Collider2D other) {
		if (mainScene != null && mainScene.character != null && other == mainScene.character.GetComponent<PolygonCollider2D>()) {
		}
	}

	void Start () {
	}

	/// <summary>
	/// Returns false with the sprite cleared when the library has no item for itemIdent; the object
	/// stays in the scene either way.
	/// </summary>
	public bool Initialize(MainScene ms, string itemIdent) {
		mainScene = ms;
		libItem = GameControl.control.items_library.getItem(itemIdent);
		if (libItem != null) {
			image.GetComponent<SpriteRenderer>().sprite = libItem.icon.TileSprite;
		} else {
			image.GetComponent<SpriteRenderer>().sprite = null;
			return false;
		}
		return true;
	}
	/// <summary>
	/// Instantiates first and then returns Initialize's result, so a false return still leaves a
	/// spawned object.
	/// </summary>
	public static bool Spawn(MainScene ms, Vector3 pos, string itemIdent, Vector2 initialSpeed) {
		Transform itemsInWorld = ms.sceneObjects.transform;
		GameObject d = Instantiate(ms.collectableItemPrefab, pos, Quaternion.identity, itemsInWorld);
		CollectableItem dcs = d.GetComponent<CollectableItem>();
		return dcs.Initialize(ms, itemIdent);
	}
}
