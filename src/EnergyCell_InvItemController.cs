/*
 * Consumable energy cell: each click while the ship is active uses up one unit and adds the
 * library power value to the ship's energy.
 */
using UnityEngine;

public class EnergyCell_InvItemController : InvItemController {

	public EnergyCell_InvItemController(InvItem ii):base(ii) {

	}

	public override bool HasAction() {
		return true;
	}

	public override PanelItemSoundType ClickAction() {
		if (mainController != null && mainController.shipIsActive) {
			if (DecreaseAmount ()) {
				mainController.addEnergy (parentInvItem.getLibItem ().power);
				return PanelItemSoundType.Activation;
			}
		}
		return PanelItemSoundType.CantActivate;
	}

}
