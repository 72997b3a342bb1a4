/*
 * Forwards this object's 2D trigger enter and exit events to the CollectableItem component on the
 * linked collectableItem object.
 */
using UnityEngine;

public class CollectableItemCollider : MonoBehaviour {
	public GameObject collectableItem;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void OnTriggerEnter2D(Collider2D other) {
		collectableItem.GetComponent<CollectableItem>().MyTriggerEnter2D(other);
	}

	public void OnTriggerExit2D(Collider2D other) {
		collectableItem.GetComponent<CollectableItem>().MyTriggerExit2D(other);
	}
}
