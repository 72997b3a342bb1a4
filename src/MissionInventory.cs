/*
 * Subclasses PlayerInventory with an empty constructor and adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class MissionInventory : PlayerInventory {

	public MissionInventory() {
    }
}
