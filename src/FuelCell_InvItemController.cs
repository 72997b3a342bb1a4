/*
 * Consumable fuel cell: each click while the ship is active uses up one unit and adds the library
 * power value to the ship's fuel; with none left it reports CantActivate.
 */
using UnityEngine;

public class FuelCell_InvItemController : InvItemController {

	public FuelCell_InvItemController(InvItem ii):base(ii) {

	}

	public override bool HasAction() {
		return true;
	}

	public override PanelItemSoundType ClickAction() {
		if (mainController != null && mainController.shipIsActive) {
			if (DecreaseAmount ()) {
				mainController.addFuel (parentInvItem.getLibItem ().power);
				return PanelItemSoundType.Activation;
			}
		}

		return PanelItemSoundType.CantActivate;
	}

}
