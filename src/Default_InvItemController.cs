/*
 * Fallback controller for item idents without a dedicated class; it keeps every base-class
 * behaviour.
 */
using UnityEngine;

public class Default_InvItemController : InvItemController {

	public Default_InvItemController(InvItem ii):base(ii) {

	}

}
