/*
 * Reads typed XML attribute values with a fallback. Each getter returns the default when the
 * attribute is absent or, for numbers, when the text fails to parse.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;

public class DSXMLReader {
	public DSXMLReader() {

	}
	public int getXMLAttrInt(XmlNode mo, string attrName, int defaultValue) {
		int result = defaultValue;
		if (mo.Attributes[attrName] != null) {
			// TryParse writes 0 into result on failure, so the default has to be put back.
			if (!int.TryParse(mo.Attributes[attrName].Value, out result)) {
				result = defaultValue;
			}
		}
		return result;
	}
	public float getXMLAttrFloat(XmlNode mo, string attrName, float defaultValue) {
		float result = defaultValue;
		if (mo.Attributes[attrName] != null) {
			// Invariant culture makes "1.5" parse as 1.5 whatever the device locale is.
			if (!float.TryParse(mo.Attributes[attrName].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result)) {
				result = defaultValue;
			}
		}
		return result;
	}
	public string getXMLAttrString(XmlNode mo, string attrName, string defaultValue) {
		string result;
		if (mo.Attributes[attrName] != null) {
			result = mo.Attributes[attrName].Value;
		} else {
			result = defaultValue;
		}
		return result;
	}
	/// <summary>
	/// Text (or CDATA) of the child element childName; defaultValue when there is no such child.
	/// </summary>
	public string getXMLCData(XmlNode mo, string childName, string defaultValue) {
		// childName is taken as an XPath expression relative to mo.
		XmlNode child = mo.SelectSingleNode(childName);
		return child != null ? child.InnerText : defaultValue;
	}
}
