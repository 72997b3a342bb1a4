/*
 * Laser cannon item. Clicking toggles it on or off while the ship is active, and tapping fires a
 * beam from the ship toward the tapped world point. The beam stops at the first collider the
 * raycast meets and pushes that object if it has a Rigidbody2D; otherwise it extends 100 units.
 * The visual is a LaserRay prefab that holds a reference back to this controller.
 */
using UnityEngine;

public class LaserCannon_InvItemController : InvItemController {

	public LaserCannon_InvItemController(InvItem ii):base(ii) {

	}

	public override bool HasAction() {
		return true;
	}

	public override PanelItemSoundType ClickAction() {
		if (mainScene != null && mainController != null && mainController.shipIsActive) {
			ToggleState ();
			UpdateStatus ();
			// The sound reflects the state after toggling.
			return parentInvItem.is_toggledOn ? PanelItemSoundType.Activation : PanelItemSoundType.Deactivation;
		}
		return PanelItemSoundType.CantActivate;
	}

	public override void UpdateStatus ()
	{
	}

	public override bool IsTapable() {
		return true;
	}

	public override void TapAction(Vector2 screenPos, Vector2 worldPos) {
		// The ray starts at the ship's position in the 2D plane and runs toward the tapped point
		// with unlimited length.
		Vector3 cV3 = mainController.gameObject.transform.position - new Vector3(0,0,0);
		Vector2 cV2 = new Vector2 (cV3.x, cV3.y);
		Vector2 direction = new Vector2 (worldPos.x, worldPos.y) - cV2;
		int layerMask = -21281;
		RaycastHit2D hit = Physics2D.Raycast (cV2, direction, Mathf.Infinity, layerMask);

		Vector2 a0, a1;
		bool wasHited = false;

		GameObject affectedObject = null;

		if (hit.collider != null) {
			a0 = cV2;
			a1 = hit.point;
			wasHited = true;
			affectedObject = hit.collider.gameObject;
		} else {
			float lineLen = 100;
			a0 = cV2;
			// Dividing by the magnitude and scaling by lineLen makes a missed beam exactly 100
			// units long, whatever the tap distance.
			a1 = cV2 + direction * lineLen / direction.magnitude;
			wasHited = true;
		}

		Color c1 = MyColor.fromHexAlpha(0xfdff6bff);
		Color c2 = MyColor.fromHexAlpha(0xff9f0fff);

		if (wasHited) {
			addLaserBeam (a0, a1, c1, c2, hit.normal, affectedObject, mainController.gameObject);
			if (affectedObject != null) {
				Rigidbody2D rb = affectedObject.GetComponent<Rigidbody2D> ();
				if (rb != null) {
					Debug.Log ("Applied force " + (-hit.normal).ToString());
					// The push goes into the surface along the reversed hit normal at the impact
					// point, so off-centre hits also add spin.
					rb.AddForceAtPosition (-hit.normal * 1400, hit.point);
				}
			}
		}
	}

    /// <summary>
    /// Spawns the ray prefab at the origin and starts it with its endpoints, colours, hit normal,
    /// hit object and the ship to follow. It then parents the ray under the scene objects
    /// container.
    /// </summary>
    public void addLaserBeam(Vector2 a0, Vector2 a1, Color c1, Color c2,
                             Vector2 hitnormal, GameObject kicked, GameObject follow) {
        Transform content = mainScene.sceneObjects.GetComponent<Transform>();
        GameObject ray = Object.Instantiate(Resources.Load<GameObject>("ItemPrefabs/LaserRay"), Vector3.zero, Quaternion.identity);
        LaserRayController LRC = ray.GetComponent<LaserRayController>();
        LRC.startRay(a0, a1, c1, c2, hitnormal, kicked, follow);
        ray.GetComponent<Transform>().SetParent(content);

        ray.GetComponent<LaserRayController>().parentController = this;
    }

	/// <summary>
	/// Spawns an impact effect and parents it under the scene objects container before starting it
	/// at the hit point with the given power and hit object.
	/// </summary>
	public void addBulletBoom(Vector3 point, Vector2 hitnormal, float power, int bulletType, GameObject kickedObject) {
		Transform content = mainScene.sceneObjects.GetComponent<Transform>();
		GameObject boom = Object.Instantiate (Resources.Load<GameObject> ("ItemPrefabs/LaserBeamBoom"), Vector3.zero, Quaternion.identity);
		boom.GetComponent<Transform>().SetParent(content);
		boom.GetComponent<LaserBoomController>().startBoom(point, hitnormal, power, kickedObject);
	}

}
