/*
 * Toggle-only engine item: a click while the ship is active flips the item's toggle state and
 * passes it to mainController.setIntegrator. IsTapable returns false.
 */
using UnityEngine;

public class ProtonEngine_InvItemController : InvItemController
{
	public ProtonEngine_InvItemController (InvItem ii) : base (ii)
	{
		
	}

	public override bool HasAction ()
	{
		return true;
	}

	public override PanelItemSoundType ClickAction ()
	{
		if (mainScene != null && mainController != null && mainController.shipIsActive) {
			ToggleState ();
			UpdateStatus ();
			return parentInvItem.is_toggledOn ? PanelItemSoundType.Activation : PanelItemSoundType.Deactivation;

		}
		return PanelItemSoundType.CantActivate;
	}

	public override void UpdateStatus ()
	{
		// Mirrors the current toggle state on every call and does nothing while mainController is
		// null.
		if (parentInvItem.is_toggledOn) {
			if (mainController != null) {
				mainController.setIntegrator (true);
			}
		} else {
			if (mainController != null) {
				mainController.setIntegrator (false);
			}
		}
	}

	public override bool IsTapable ()
	{
		return false;
	}
}
