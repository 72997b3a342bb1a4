/*
 * A shop entry that names a catalogue item by ident and adds a bundle size, a price multiplier and
 * a minimum level. Flags, icon and price are read through the owning ItemLibrary on every access.
 * itemLibrary must therefore be set before ReadFromXMLNode runs or any property is read.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

public class StoreItem
{
	public ItemLibrary itemLibrary;

	public string libIdent = string.Empty;
	
	public int num= 1;
	public float priceDelta = 1f;
	public int minLevel = 1;

	public List<string> xmlErrors;

	public StoreItem() {
	}

	public Sprite icon
	{
		get {return getLibIcon ();}
	}

	public bool is_grouping
	{
		get {return getLibItem ().is_grouping;}
	}

	public bool is_trigger
	{
		get {return getLibItem ().is_trigger;}
	}

	public bool is_upgradable
	{
		get {return getLibItem ().is_upgrade;}
	}

	public LibItem getLibItem() {
		return itemLibrary.getItem (libIdent);
	}

	private Sprite getLibIcon () {
		LibItem li = getLibItem ();
		return li.icon.TileSprite;
	}	

	public float getPrice ()
	{
		// For example, cost 50 with num 3 and priceDelta 0.8 gives 120.
		return getLibItem().cost * num * priceDelta;
	}

	public int getXMLAttrInt (XmlNode mo, string attrName, int defaultValue) {
		int retVal = defaultValue;
		if (mo.Attributes [attrName] != null) {
			if (!int.TryParse (mo.Attributes [attrName].Value, out retVal)) {
				retVal = defaultValue;
			}
		} 
		return retVal;
	}
	
	/// <summary>
	/// Parses with '.' as the decimal separator whatever the device locale is. On failure TryParse
	/// writes 0, so the default is restored.
	/// </summary>
	public float getXMLAttrFloat (XmlNode mo, string attrName, float defaultValue) {
		float retVal = defaultValue;
		if (mo.Attributes [attrName] != null) {
			if (!float.TryParse (mo.Attributes [attrName].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out retVal)) {
				retVal = defaultValue;
			}
		}
		return retVal;
	}
	
	public string getXMLAttrString (XmlNode mo, string attrName, string defaultValue) {
		string retVal;
		if (mo.Attributes [attrName] != null) {
			retVal = mo.Attributes [attrName].Value;
		} else {
			retVal = defaultValue;
		}
		return retVal;
	}
	
	public bool ReadFromXMLNode (XmlNode row)
	{
		xmlErrors = new List<string> ();
		
		// The store element's ident attribute names the library item; missing it rejects the
		// entry.
		libIdent = getXMLAttrString (row, "ident", string.Empty);
		if (libIdent.Length < 1) {
			xmlErrors.Add ("No ident given");
			return false;
		}

		// The item must already be in the library, which is why ItemLibrary reads items before
		// store entries.
		LibItem li = getLibItem ();
		if (li == null) {
			xmlErrors.Add ("No item found with such ident");
			return false;
		}

		// num, price_delta and min_level default to 1 when missing or unparseable, the same as the
		// field initializers.
		num = getXMLAttrInt (row, "num", 1);

		priceDelta = getXMLAttrFloat (row, "price_delta", 1f);

		minLevel = getXMLAttrInt (row, "min_level", 1);

		return true;
	}	
}
