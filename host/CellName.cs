using UnityEngine;
using UnityEngine.UI;

// Scene-only: names a cell made from a prefab after what it shows (Asteroid_<ident>, Store_<item>, Item_<item>, Fast_<item>)
// and its children after it, so a player can click it by name; empty filler cells keep the prefab's names.
public class CellName : MonoBehaviour
{
	void Start()
	{
		string cell = null;
		AsteroidController ac = GetComponent<AsteroidController>();
		if (ac != null && ac.parentAstData != null)
			cell = "Asteroid_" + ac.parentAstData.ident;
		StoreItemController sc = GetComponent<StoreItemController>();
		if (sc != null && sc.itemId > 0)
			cell = "Store_" + GameControl.control.items_library.getStoreItem(sc.itemId).libIdent;
		FPanelItemController fc = GetComponent<FPanelItemController>();
		if (fc != null && fc.itemId > 0)
			cell = "Fast_" + GameControl.control.playerData.inventory.getItemData(fc.itemId).libIdent;
		PanelItemController pc = GetComponent<PanelItemController>();
		if (pc != null && pc.itemId > 0)
			cell = "Item_" + GameControl.control.playerData.inventory.getItemData(pc.itemId).libIdent;
		if (cell == null)
			return;
		name = cell;
		// Its parts too, so a shown text tells which cell it belongs to.
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).name = cell + "_" + transform.GetChild(i).name;
	}
}

public static partial class Scenes
{
	// A cell prefab: controller T, an Image, a Button calling T's OnBtnClick, and its CellName.
	public static T Cell<T>(string name) where T : MonoBehaviour
	{
		GameObject go = Ui(name, null);
		T c = go.AddComponent<T>();
		go.AddComponent<Image>();
		go.AddComponent<Button>().onClick.AddPersistentListener(c, "OnBtnClick");
		go.AddComponent<CellName>();
		return c;
	}
}
