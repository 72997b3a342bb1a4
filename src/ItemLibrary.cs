/*
 * Builds the item catalogue from an XML text resource, with items keyed by ident and shop entries
 * keyed by sequential ids from 200000. It also loads the icon tileset. Items are read before store
 * entries because each store entry looks up its item through this library while it parses.
 */
using System.Collections.Generic;
using System.Xml;

using UnityEngine;
using UnityEngine.UI;
using TMPro;



public class ItemLibrary
{
	public Dictionary<string, LibItem> items;
	public Dictionary<int, StoreItem> store_items;
	public TiledTileset icons;
	private int storeItemsAutoIncrement = 200000;
	
	public ItemLibrary(string filename, string icon_file)
	{
		items = new Dictionary<string, LibItem> ();
		store_items = new Dictionary<int, StoreItem> ();
		ReadFromXml (filename);
		icons = new TiledTileset ();
		icons.Read (icon_file);
	}

	public bool ReadFromXml (string filename)
	{
		string lstext = GameControl.control.ReadTextResource(filename);
		if (lstext != null) {
			XmlDocument xmlDoc = new XmlDocument ();
			// Stops the parser from fetching external resources such as DTDs while loading the
			// text.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml (lstext);
			items.Clear ();
			XmlNodeList itemNodes = xmlDoc.DocumentElement.SelectNodes ("//items/item");
			for (int i = 0; i < itemNodes.Count; i ++) {
				LibItem li = new LibItem ();
				if (li.ReadFromXMLNode(itemNodes[i])) {
					li.itemLibrary = this;
					// A duplicate ident makes Dictionary.Add throw, which ends the load part way
					// through.
					items.Add (li.ident, li);
				}
			}
			store_items.Clear ();
			// Resetting the counter makes a reload hand out the same ids again.
			storeItemsAutoIncrement = 200000;
			XmlNodeList storeNodes = xmlDoc.DocumentElement.SelectNodes ("//store/item");
			for (int i = 0; i < storeNodes.Count; i ++) {
				StoreItem si = new StoreItem ();
				// This is set before parsing, because StoreItem.ReadFromXMLNode looks up its item
				// through the library.
				si.itemLibrary = this;
				if (si.ReadFromXMLNode(storeNodes[i])) {
					// Only accepted entries use up an id. If the second node is rejected, the
					// first and third get 200000 and 200001.
					store_items.Add (storeItemsAutoIncrement, si);
					storeItemsAutoIncrement ++;
				}
			}
		} else {
			// On a missing resource both dictionaries are left as they were.
			Debug.Log("Can not read file = " + filename + " !");
			return false;
		}
		return true;
	}

	public LibItem getItem (string ident)
	{
		LibItem li;
		return items.TryGetValue (ident, out li) ? li : null;
	}

	public StoreItem getStoreItem(int itemId)
	{
		StoreItem si;
		return store_items.TryGetValue (itemId, out si) ? si : null;
	}

	public Dictionary<int, StoreItem> getBuyableItems()
	{
		// The live dictionary is returned, so callers' changes alter the library.
		return store_items;
	}
}
