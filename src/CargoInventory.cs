/*
 * Slot-limited item store keyed by generated integer ids that start at 100000. Items whose library
 * entry is grouping stack onto an existing entry with the same ident; any other item takes a new
 * slot. Capacity counts entries, not amounts. Lookups use 0 or null to mean not found.
 */
using System.Collections.Generic;
using UnityEngine;

public class CargoInventory
{
	
	public int capacity;
	/// <summary>
	/// Ids count up from here, so 0 never names a stored item and can serve as the not-found and
	/// error value.
	/// </summary>
	private int autoIncrement =  100000;
	private Dictionary<int, InvItem> items;

	public CargoInventory ()
	{
		items = new Dictionary<int, InvItem> ();
	}

	public void Reset ()
	{
		autoIncrement = 100000;
		items.Clear ();
	}

	/// <summary>
	/// Any known item is accepted while a slot is free. Once the store is full, only a grouping
	/// item that already has a stack can be added. An unknown ident is logged and rejected.
	/// </summary>
	public bool isCanAdd (string libIdent, int amount)
	{
		LibItem li = GameControl.control.items_library.getItem (libIdent);
		if (li == null) {
			Debug.Log ("Not found libItem with ident = " + libIdent);
			return false;
		}

		if (items.Count < capacity) {
			return true;
		}

		int itemId = FindFirstItemByIdent (libIdent);

		if (itemId > 0 && li.is_grouping) {
			return true;
		}

		return false;
	}

	public int AddItem (string libIdent, int amount)
	{ // Returns 0 on error, and unique id of ad added InvItem on success

		if (!isCanAdd (libIdent, amount)) {
			return 0;
		}
		LibItem li = GameControl.control.items_library.getItem (libIdent);
		if (li == null) {
			Debug.Log ("Not found libItem with ident = " + libIdent);
			return 0;
		}

		// Key stays 0 for non-grouping items, or when no stack exists yet, which sends control to
		// the new-entry branch below.
		int key = 0;
		if (li.is_grouping) {
			key = FindFirstItemByIdent (libIdent);
		}
		if (key > 0) {
			items [key].amount += amount;
			return key;
		}

		InvItem ii = new InvItem ();
		ii.libIdent = libIdent;
		ii.amount = amount;
		int newkey = autoIncrement++;
		items.Add (newkey, ii);

		return newkey;
	}

	/// <summary>
	/// Example: a grouping stack of 1 drops to 0 and its entry is removed, while a non-grouping
	/// entry is removed outright. Returns false for an unknown id or an empty stack.
	/// </summary>
	public bool DecreaseItemAmount (int itemId)
	{
		InvItem ii = getItemData (itemId);
		if (ii != null) {
			if (ii.is_grouping) {
				if (ii.amount > 0) {
					ii.amount--;
					if (ii.amount < 1) {
						items.Remove (itemId);
					}
					return true;
				}
			} else {
				items.Remove (itemId);
				return true;
			}
		}
		return false;
	}

	public Dictionary<int, InvItem> getAllItems ()
	{
		return items;
	}

	/// <summary>
	/// Returns the first matching key in dictionary enumeration order, or 0 when nothing matches.
	/// </summary>
	public int FindFirstItemByIdent (string libIdent)
	{
		foreach (int itemId in items.Keys) {
			if (items [itemId].libIdent == libIdent) {
				return itemId;
			}
		}
		return 0;
	}

	public InvItem getItemData (int itemId)
	{
		InvItem dest;
		return items.TryGetValue (itemId, out dest) ? dest : null;
	}

	public int getItemsAmount (string ident)
	{
		int mAmount = 0;
		foreach (int itemId in items.Keys) {
			if (items [itemId].libIdent == ident) {
				mAmount += items [itemId].amount;
			}
		}
		return mAmount;
	}

	public List<int> getEquipment (int maxItems)
	{
		// Zero or a negative maxItems means no practical limit, capped at 10000 entries.
		maxItems = (maxItems < 1) ? 10000 : maxItems;
		List<int> res = new List<int> ();
		int colCnt = 0;
		foreach (int itemId in items.Keys) {
			if (colCnt >= maxItems) {
				break;
			}
			res.Add (itemId);
			colCnt++;
		}
		return res;
	}

	public List<InvItem> getEquipmentByType(LibItem.EquipmentType eqType) {
		List<InvItem> res = new List<InvItem> ();
		foreach (int itemId in items.Keys) {
			InvItem ii = getItemData (itemId);
			if (ii.getLibItem().place_position == eqType)
				res.Add (ii);
		}
		return res;
	}

	public List<int> getControllableEquipment (int maxItems)
	{
	
		maxItems = (maxItems < 1) ? 10000 : maxItems;
		List<int> res = new List<int> ();
		int colCnt = 0;
		foreach (int itemId in items.Keys) {
			if (colCnt >= maxItems) {
				break;
			}
			InvItem ii = items [itemId];
			// Only entries whose controller reports an action count toward maxItems.
			if (ii.con.HasAction ()) {
				res.Add (itemId);
				colCnt++;
			}
		}
		return res;
	}
}
