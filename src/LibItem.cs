/*
 * Describes one catalogue item read from the attributes of an XML element: ident, names in two
 * languages, type, slot, flags, and base stats with per-upgrade increments. ReadFromXMLNode fills
 * every field through the three attribute helpers and falls back to defaults when a value is
 * missing or bad. It records problems in xmlErrors, and only a missing ident rejects the item. The
 * localized name and type follow the current language from GameControl. The icon is found by name
 * in the owning ItemLibrary's tileset, so itemLibrary must be assigned before icon is read.
 */
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

public class LibItem
{
	/// <summary>
	/// Slot kind, cast straight from the integer place_position attribute with no range check.
	/// </summary>
	public enum EquipmentType
	{
		None = 0,
		Consumable,
		Engine,
		OtherEquipment,
		Weapon,
		Battery,
		FuelTank,
		CargoBay
	}

	/// <summary>
	/// Values are positional (Undefined 0, Consumable 1, Part 2, and so on), and XML stores the
	/// integer, so reordering members changes the meaning of existing data.
	/// </summary>
	public enum ItemType
	{
		Undefined = 0,
		Consumable,
		Part,
		Precious,
		Engine,
		Equipment,
		Weapon,
		Battery,
		FuelTank,
		CargoBay,
		Converter,
		Shield
	}
	public ItemLibrary itemLibrary;
	public string ident;
	public string item_name;
	public string item_name_ru;
	public ItemType type;
	public bool is_buy;
	public bool is_sell;
	public float cost;
	public EquipmentType place_position;
	public string icon_name;
	public float weight;
	/// <summary>
	/// Each _inc field is added once per upgrade level by the controllers. For example, weight 10
	/// with weight_inc 2 at level 3 gives 16.
	/// </summary>
	public float weight_inc;
	public bool is_grouping;
	public bool is_trigger;
	public bool is_upgrade;
	public float upgrade_cost;
	public int max_upgrade;
	public float delay_time;
	public float power;
	public float power_inc;
	public float brightness;
	public float brightness_inc;
	public float radius;
	public float radius_inc;
	public float consumption;
	public float consumption_inc;
	public float shield;
	public float shield_inc;
	public float capacity;
	public float capacity_inc;
	public int bullets;
	public int bullets_inc;

	/// <summary>
	/// Warnings from the last parse that did not reject the item; each parse replaces the list.
	/// </summary>
	public List<string> xmlErrors;

	public LibItem() {
	}

	/// <summary>
	/// Resolved on every read, with no caching.
	/// </summary>
	public GameTile icon
	{
		get {return getIcon ();}
	}

	public string getLocalizedName() {
		string retVal;
		string lang = GameControl.control.getCurrentLanguage();
		if (lang == "ru") {
			retVal = item_name_ru;
			// Falls back to the English name when the Russian one is empty.
			if (retVal.Length < 1) { retVal = item_name; }
		} else {
			retVal = item_name;
		}
		return retVal;
	}

	public string getLocalizedType() {
		// Undefined or unlisted enum values return an empty string.
		string retVal = string.Empty;
		string lang = GameControl.control.getCurrentLanguage();
		if (lang == "ru") {
			switch (type) {
			case ItemType.Consumable: retVal = "Расходник"; break;  
			case ItemType.Part: retVal = "Деталь"; break;  
			case ItemType.Precious: retVal = "Ценность"; break;  
			case ItemType.Engine: retVal = "Двигатель"; break;  
			case ItemType.Equipment: retVal = "Устройство"; break;  
			case ItemType.Weapon: retVal = "Оружие"; break;  
			case ItemType.Battery: retVal = "Батарея"; break;  
			case ItemType.FuelTank: retVal = "Резервуар"; break;  
			case ItemType.CargoBay: retVal = "Отсек"; break;  
			case ItemType.Converter: retVal = "Конвертер"; break;  
			case ItemType.Shield: retVal = "Защита"; break; 
			}
		} else {
			switch (type) {
			case ItemType.Consumable: retVal = "Consumable"; break;  
			case ItemType.Part: retVal = "Part"; break;  
			case ItemType.Precious: retVal = "Jewel"; break;  
			case ItemType.Engine: retVal = "Engine"; break;  
			case ItemType.Equipment: retVal = "Equipment"; break;  
			case ItemType.Weapon: retVal = "Weapon"; break;  
			case ItemType.Battery: retVal = "Battery"; break;  
			case ItemType.FuelTank: retVal = "Fuel Tank"; break;  
			case ItemType.CargoBay: retVal = "Cargo Bay"; break;  
			case ItemType.Converter: retVal = "Converter"; break;  
			case ItemType.Shield: retVal = "Shield"; break; 
			}
		}
		return retVal;
	}

	public int getXMLAttrInt (XmlNode mo, string attrName, int defaultValue) {
		int retVal = defaultValue;
		if (mo.Attributes [attrName] != null) {
			// On failure TryParse writes 0 into retVal, so the default has to be restored on the
			// next line.
			if (!int.TryParse (mo.Attributes [attrName].Value, out retVal)) {
				retVal = defaultValue;
			}
		} 
		return retVal;
	}
	
	/// <summary>
	/// Parsing takes '.' as the decimal separator whatever the device locale is. Text that doesn't
	/// parse yields defaultValue.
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

	/// <summary>
	/// An attribute that is present but empty returns "" rather than defaultValue, so callers test
	/// Length instead.
	/// </summary>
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

		ident = getXMLAttrString (row, "ident", string.Empty);
		// This is the only rejection. ItemLibrary drops items that return false.
		if (ident.Length < 1) {
			xmlErrors.Add("No ident given");
			return false;
		}
		
		item_name = getXMLAttrString (row, "item_name", string.Empty);
		if (item_name.Length < 1) {
			xmlErrors.Add ("No name given");
			// For example, ident "lamp1" with no name becomes "Item lamp1".
			item_name = "Item " + ident;
		}
		
		item_name_ru = getXMLAttrString (row, "item_name_ru", string.Empty);
		if (item_name_ru.Length < 1) {
			xmlErrors.Add ("No name RU given");
			// The Russian name takes the English or generated name, so it is never left empty.
			item_name_ru = item_name;
		}
		
		// Out-of-range numbers such as 99 still cast; getLocalizedType then returns an empty
		// string.
		type = (ItemType)getXMLAttrInt (row, "type", 0);

		cost = getXMLAttrFloat (row, "cost", 0f);
		// A cost below 0.01 is only warned about; the item is kept with that cost.
		if (cost < 0.01f) {
			xmlErrors.Add ("No cost given");
		}

		place_position = (EquipmentType)getXMLAttrInt(row, "place_position", 0);

		icon_name = getXMLAttrString (row, "icon_name", string.Empty);
		if (icon_name.Length < 1) {
			xmlErrors.Add ("No icon_name given");
		}

		upgrade_cost = getXMLAttrFloat (row, "upgrade_cost", 0);

		max_upgrade = getXMLAttrInt (row, "max_upgrade", 0);

		delay_time = getXMLAttrFloat (row, "delay_time", 0);

		// Flags are true only for a positive integer. Text such as "true" fails to parse and reads
		// as false.
		is_buy = getXMLAttrInt (row, "is_buy", 0) > 0 ? true : false;

		is_sell = getXMLAttrInt (row, "is_sell", 0) > 0 ? true : false;

		is_grouping = getXMLAttrInt (row, "is_grouping", 0) > 0 ? true : false;

		is_trigger = getXMLAttrInt (row, "is_trigger", 0) > 0 ? true : false;

		is_upgrade = getXMLAttrInt (row, "is_upgrade", 0) > 0 ? true : false;

		power = getXMLAttrFloat (row, "power", 0);

		power_inc = getXMLAttrFloat (row, "power_inc", 0);

		weight = getXMLAttrFloat (row, "weight", 0);

		weight_inc = getXMLAttrFloat (row, "weight_inc", 0);

		brightness = getXMLAttrFloat (row, "brightness", 0);

		brightness_inc = getXMLAttrFloat (row, "brightness_inc", 0);

		radius = getXMLAttrFloat (row, "radius", 0);
		
		radius_inc = getXMLAttrFloat (row, "radius_inc", 0);

		consumption = getXMLAttrFloat (row, "consumption", 0);

		consumption_inc = getXMLAttrFloat (row, "consumption_inc", 0);

		shield = getXMLAttrFloat (row, "shield", 0);

		shield_inc = getXMLAttrFloat (row, "shield_inc", 0);

		capacity = getXMLAttrFloat (row, "capacity", 0);

		capacity_inc = getXMLAttrFloat (row, "capacity_inc", 0);

		bullets = getXMLAttrInt (row, "bullets", 0);

		bullets_inc = getXMLAttrInt (row, "bullets_inc", 0);

		return true;
	}

	private GameTile getIcon () {
		// Needs itemLibrary and its icons loaded; returns whatever the tileset gives for
		// icon_name.
		GameTile retVal = itemLibrary.icons.getTileByName (icon_name);
		
		if (retVal == null) {
			return null;
		}

		return retVal;
	}	
}
