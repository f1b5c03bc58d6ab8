// Stands in for NCMB (NIFCLOUD mobile backend): NCMBQuery, which filters, sorts and cuts the
// objects saved in memory. Callbacks run at once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NCMB
{
	public delegate void NCMBQueryCallback<T>(List<T> objects, NCMBException error);
	public delegate void NCMBCountCallback(int count, NCMBException error);

	public class NCMBQuery<T> where T : NCMBObject
	{
		readonly string className;
		readonly List<KeyValuePair<string, object>> equals = new List<KeyValuePair<string, object>>();
		string orderKey;

		public int Limit { get; set; } = 100; // the server's default page size

		public NCMBQuery(string className) { this.className = className; }

		public NCMBQuery<T> WhereEqualTo(string key, object value)
		{
			equals.Add(new KeyValuePair<string, object>(key, value));
			return this;
		}

		public NCMBQuery<T> OrderByDescending(string key)
		{
			orderKey = key;
			return this;
		}

		public void FindAsync(NCMBQueryCallback<T> callback)
		{
			IEnumerable<NCMBObject> found = Matches();
			if (orderKey != null) found = found.OrderByDescending(o => o[orderKey], Comparer<object>.Create(Compare));
			callback(found.Take(Limit).Select(o => (T)o.CopyOut()).ToList(), null);
		}

		public void CountAsync(NCMBCountCallback callback)
		{
			callback(Matches().Count(), null);
		}

		IEnumerable<NCMBObject> Matches()
		{
			NCMBObject.store.TryGetValue(className, out var list);
			return (list ?? new List<NCMBObject>()).Where(o => equals.All(e => Compare(o[e.Key], e.Value) == 0)).ToList();
		}

		// Numbers compare by value whatever their type, anything else as text; a missing value is lowest.
		static int Compare(object a, object b)
		{
			if (a == null || b == null) return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			if (a is string || b is string || a is bool || b is bool) return string.CompareOrdinal(a.ToString(), b.ToString());
			return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
		}
	}
}
