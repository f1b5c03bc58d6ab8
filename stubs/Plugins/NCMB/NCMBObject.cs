// Stands in for NCMB (NIFCLOUD mobile backend), the online data store: NCMBObject. The server is
// not rebuilt; saved objects are kept per class name in memory for the life of the program.
using System.Collections.Generic;

namespace NCMB
{
	public class NCMBObject
	{
		// Per class name, the saved objects' fields in the order they were first saved.
		internal static readonly Dictionary<string, List<NCMBObject>> store = new Dictionary<string, List<NCMBObject>>();

		internal readonly string className;
		internal Dictionary<string, object> fields = new Dictionary<string, object>();
		NCMBObject saved; // the stored copy, once saved

		public NCMBObject(string className) { this.className = className; }

		public object this[string key]
		{
			get { return fields.TryGetValue(key, out object v) ? v : null; }
			set { fields[key] = value; }
		}

		// Stores a new object, or updates the stored one this object was saved as or found from.
		public void SaveAsync()
		{
			if (saved == null)
			{
				saved = new NCMBObject(className);
				if (!store.TryGetValue(className, out var list)) store[className] = list = new List<NCMBObject>();
				list.Add(saved);
			}
			saved.fields = new Dictionary<string, object>(fields);
		}

		// A copy of a stored object, as a query hands it out.
		internal NCMBObject CopyOut()
		{
			return new NCMBObject(className) { fields = new Dictionary<string, object>(fields), saved = this };
		}
	}
}
