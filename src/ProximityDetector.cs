/*
 * Sets the proximity flag on the NuclearBombController of obj. Any non-trigger collider other than
 * the bomb's own polygon collider that enters sets the flag, and any other collider that leaves
 * clears it.
 */
using UnityEngine;

public class ProximityDetector : MonoBehaviour {
    public GameObject obj;

	public void OnTriggerEnter2D(Collider2D other)
	{
		if (other != obj.GetComponent<PolygonCollider2D>() && other.isTrigger == false)
		{
            NuclearBombController ncb = obj.GetComponent<NuclearBombController>();
            ncb.isProximity = true;
        }
	}

	public void OnTriggerExit2D(Collider2D other)
	{
        // The exit check does not filter triggers or count remaining colliders, so one leaving
        // collider clears the flag.
        if (other != obj.GetComponent<PolygonCollider2D>())
        {
            NuclearBombController ncb = obj.GetComponent<NuclearBombController>();
            ncb.isProximity = false;
        }
    }
}
