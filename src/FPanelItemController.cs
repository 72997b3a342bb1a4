using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One slot of the in-mission fast panel: icon, left-bottom amount, switched-on mark, and the
/// click sound of the item's action.
/// </summary>
public class FPanelItemController : MonoBehaviour
{
	public delegate void OnClickHandler(FPanelItemController item);

	public event OnClickHandler OnClick;

	public int itemId;

	// Children filled by the prefab: icon (Image), lbAmount (TextMeshProUGUI), toggledMark.
	public GameObject icon;
	public GameObject lbAmount;
	public GameObject toggledMark;

	// Normal and low-count looks of the amount label.
	public TMP_FontAsset fontAssetWhite;
	public TMP_FontAsset fontAssetLow;
	public Color fontColorWhite = Color.white;
	public Color fontColorLow = Color.red;

	// Objects with an AudioSource, one per PanelItemSoundType. The slot is rebuilt right after a
	// click, so these are best kept outside the slot.
	public GameObject soundActivation;
	public GameObject soundDeactivation;
	public GameObject soundCantActivate;

	/// <summary>
	/// center and size are in the parent slot's units, center measured from the slot's middle.
	/// </summary>
	public void SetData(int itemId, Vector2 center, Vector2 size, PanelItemPlaceType placeType)
	{
		this.itemId = itemId;

		RectTransform rt = GetComponent<RectTransform>();
		rt.anchorMin = new Vector2(0.5f, 0.5f);
		rt.anchorMax = new Vector2(0.5f, 0.5f);
		rt.pivot = new Vector2(0.5f, 0.5f);
		rt.offsetMin = center - size / 2f;
		rt.offsetMax = center + size / 2f;
		rt.localScale = new Vector3(1, 1, 1);

		InvItem ii = getItem();
		Sprite sprite = null;
		TextMeshProUGUI amount = lbAmount.GetComponent<TextMeshProUGUI>();
		amount.text = string.Empty;
		if (ii != null)
		{
			sprite = ii.icon;
			if (ii.is_grouping)
			{
				amount.font = ii.amount > 1 ? fontAssetWhite : fontAssetLow;
				amount.color = ii.amount > 1 ? fontColorWhite : fontColorLow;
				amount.text = string.Format("{0:D}", ii.amount);
			}
			// Items with their own counter (the nuclear miner's charges) write it here.
			ii.con.DrawLeftBottomAmount(this);
		}
		icon.GetComponent<Image>().sprite = sprite;
		icon.SetActive(sprite != null);
		toggledMark.SetActive(ii != null && ii.is_toggledOn);
	}

	public void MakeSound(PanelItemSoundType soundType)
	{
		GameObject snd = null;
		switch (soundType)
		{
		case PanelItemSoundType.Activation: snd = soundActivation; break;
		case PanelItemSoundType.Deactivation: snd = soundDeactivation; break;
		case PanelItemSoundType.CantActivate: snd = soundCantActivate; break;
		}
		if (snd != null)
			snd.GetComponent<AudioSource>().Play();
	}

	// Called by the slot's Button; an empty slot, or one whose item is used up, does nothing.
	public void OnBtnClick()
	{
		if (getItem() != null && OnClick != null)
			OnClick(this);
	}

	private InvItem getItem()
	{
		return itemId > 0 ? GameControl.control.playerData.inventory.getItemData(itemId) : null;
	}
}
