/*
 * Bomb-dropping equipment. A click while the ship is active and charges remain spawns the
 * NuclearBomb prefab under the ship's scene objects, just below the ship, moving with the ship
 * plus a downward push, and uses up one charge. Prepare refills the charges to the upgraded
 * bullets stat. DrawLeftBottomAmount shows the remaining count on the panel.
 */
using UnityEngine;

using System.Collections.Generic;

public class NuclearMiner_InvItemController : InvItemController
{
	private int bullets = 0;
	private float weight = 0;

	/// <summary>
	/// Remaining charges; zero until Prepare, so earlier clicks return CantActivate.
	/// </summary>
	int n_bullets_left = 0;
	
	public NuclearMiner_InvItemController (InvItem ii) : base (ii)
	{

	}

	public override Dictionary<InvItemProperty, float> GetItemProperties ()
	{
		RecalculateUpgrade ();
		Dictionary<InvItemProperty, float> props = new Dictionary<InvItemProperty, float> ();
		props.Add (InvItemProperty.Bullets, bullets);
		props.Add (InvItemProperty.Weight, weight);
		
		return props;
	}

	public void RecalculateUpgrade ()
	{
		float upLvl = parentInvItem.upgradeLevel;
		LibItem li = parentInvItem.getLibItem ();
		// The upgrade level is truncated to an int before scaling. For example, bullets 2 with
		// bullets_inc 1 at level 3 gives 5.
		bullets = li.bullets +  (int)upLvl * li.bullets_inc;
		weight = li.weight + upLvl * li.weight_inc;
	}
	
	public override Dictionary<InvItemProperty, float> GetItemPropChange (int oldLevel)
	{
		Dictionary<InvItemProperty, float> props = new Dictionary<InvItemProperty, float> ();
		
		LibItem li = parentInvItem.getLibItem ();
		
		props.Add (InvItemProperty.Bullets, li.bullets_inc);
		props.Add (InvItemProperty.Weight, li.weight_inc);
		
		return props;
	}

	public override bool HasAction ()
	{
		return true;
	}

	public override void DrawLeftBottomAmount (FPanelItemController pic)
	{
		// White styling while charges remain and the Low style at zero.
		if (n_bullets_left > 0) {
			pic.lbAmount.GetComponent<TMPro.TextMeshProUGUI> ().font = pic.fontAssetWhite;
			pic.lbAmount.GetComponent<TMPro.TextMeshProUGUI> ().color = pic.fontColorWhite;
		} else {
			pic.lbAmount.GetComponent<TMPro.TextMeshProUGUI> ().font = pic.fontAssetLow;
			pic.lbAmount.GetComponent<TMPro.TextMeshProUGUI> ().color = pic.fontColorLow;
		}	
		pic.lbAmount.GetComponent<TMPro.TextMeshProUGUI> ().text = string.Format ("{0:D}", n_bullets_left);
	}

	public override PanelItemSoundType ClickAction ()
	{
		if (mainScene != null && mainController != null && mainController.shipIsActive && n_bullets_left > 0) {
			// One unit below the ship and one unit further along z.
			Vector3 startPosition = mainController.gameObject.transform.position + new Vector3(0f, -1f, 1f);
			GameObject nuclearBomb = Object.Instantiate (Resources.Load<GameObject> ("ItemPrefabs/NuclearBomb"), startPosition, Quaternion.identity, mainScene.sceneObjects.GetComponent<Transform> ());
			
			// Inherits the ship's velocity plus 1 unit per second downward.
			nuclearBomb.GetComponent<Rigidbody2D>().velocity = mainController.gameObject.GetComponent<Rigidbody2D>().velocity + new Vector2(0f,-1f);
			nuclearBomb.GetComponent<NuclearBombController>().selfMine();
			
			n_bullets_left --;
			
			return PanelItemSoundType.Activation;
		}
		return PanelItemSoundType.CantActivate;
	}

	public override void Prepare ()
	{
		RecalculateUpgrade ();
		// Each Prepare refills to full, discarding how many were used before.
		n_bullets_left = bullets;

	}

}
