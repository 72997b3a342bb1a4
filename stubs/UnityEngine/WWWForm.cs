// Stand-in for the Unity engine's WWWForm (UnityEngine): keeps the form's fields; nothing is sent.
using System.Collections.Generic;

namespace UnityEngine
{
	public class WWWForm
	{
		// Field name and value: a string, or a short note for binary data.
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, "<" + fileName + ", " + mimeType + ", " + contents.Length + " bytes>"));
		}
	}
}
