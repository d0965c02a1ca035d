using System.Collections.Generic;

namespace Drasaren.DetailedParserTree
{
	/// <summary>
	/// One section of a parsed file: a flat map of keys to their string values.
	/// </summary>
	public class Section
	{
		private Dictionary<string, string> values = new Dictionary<string, string>();

		/// <summary>
		/// The value of key, or null when the section has no such key.
		/// </summary>
		public string this[string key]
		{
			get
			{
				string value;
				return values.TryGetValue(key, out value) ? value : null;
			}
		}

		/// <summary>
		/// The value of a key the section must hold; a missing key throws KeyNotFoundException.
		/// </summary>
		public string getValue(string key)
		{
			string value = this[key];
			if(value == null)
				throw new KeyNotFoundException("section has no key \"" + key + "\"");
			return value;
		}

		public void setValue(string key, string value)
		{
			values[key] = value;
		}
	}
}
