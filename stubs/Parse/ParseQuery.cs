// Stand-in for the Parse .NET client (ParseQuery): queries run against the in-memory server inside the process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse {
	/// <summary>
	/// A query on one class. Each method returns a new query; FindAsync runs it.
	/// </summary>
	public class ParseQuery<T> where T : ParseObject {
		private readonly string className;
		private readonly List<Func<string, Dictionary<string, object>, bool>> filters = new List<Func<string, Dictionary<string, object>, bool>>();
		private readonly List<string> includes = new List<string>();
		private string orderKey;
		private bool orderDescending;

		internal ParseQuery(string className) {
			this.className = className;
		}

		internal string ClassName {
			get { return className; }
		}

		/// <summary>
		/// Objects match pointers by id; "objectId" matches the row's id; numbers compare by value.
		/// </summary>
		public ParseQuery<T> WhereEqualTo(string key, object value) {
			return Where((id, row) => ValuesEqual(Field(id, row, key), value));
		}

		/// <summary>
		/// The row's key points at one of the inner query's results.
		/// </summary>
		public ParseQuery<T> WhereMatchesQuery<TOther>(string key, ParseQuery<TOther> query) where TOther : ParseObject {
			return Where((id, row) => {
				ParsePointer p = Field(id, row, key) as ParsePointer;
				return p != null && p.ClassName == query.ClassName && query.MatchingIds().Contains(p.ObjectId);
			});
		}

		/// <summary>
		/// The key is absent or null.
		/// </summary>
		public ParseQuery<T> WhereDoesNotExist(string key) {
			return Where((id, row) => Field(id, row, key) == null);
		}

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values) {
			List<object> items = values.Cast<object>().ToList();
			return Where((id, row) => items.Any(item => ValuesEqual(Field(id, row, key), item)));
		}

		/// <summary>
		/// Ascending by the key's value; rows lacking it go last. Replaces any earlier order.
		/// </summary>
		public ParseQuery<T> OrderBy(string key) {
			ParseQuery<T> copy = Copy();
			copy.orderKey = key;
			copy.orderDescending = false;
			return copy;
		}

		/// <summary>
		/// Descending by the key's value; rows lacking it go last. Replaces any earlier order.
		/// </summary>
		public ParseQuery<T> OrderByDescending(string key) {
			ParseQuery<T> copy = Copy();
			copy.orderKey = key;
			copy.orderDescending = true;
			return copy;
		}

		/// <summary>
		/// Fills the pointer at this key (or dotted path) with its row's data in the results.
		/// </summary>
		public ParseQuery<T> Include(string key) {
			ParseQuery<T> copy = Copy();
			copy.includes.Add(key);
			return copy;
		}

		/// <summary>
		/// New instances of the matching rows, in order.
		/// </summary>
		public Task<IEnumerable<T>> FindAsync() {
			try {
				lock (ParseServer.Sync) {
					ParseServer.CheckOnline();
					IEnumerable<KeyValuePair<string, Dictionary<string, object>>> rows = Matching();
					if (orderKey != null) {
						rows = rows.OrderBy(r => Field(r.Key, r.Value, orderKey), new ValueOrder(orderDescending));
					}
					List<T> result = rows.Select(r => (T)ParseServer.Materialize(className, r.Key, r.Value, includes)).ToList();
					return Task.FromResult<IEnumerable<T>>(result);
				}
			} catch (Exception e) {
				return Task.FromException<IEnumerable<T>>(e);
			}
		}

		internal HashSet<string> MatchingIds() {
			return new HashSet<string>(Matching().Select(r => r.Key));
		}

		private IEnumerable<KeyValuePair<string, Dictionary<string, object>>> Matching() {
			return ParseServer.Table(className).Where(r => filters.All(f => f(r.Key, r.Value))).ToList();
		}

		private ParseQuery<T> Where(Func<string, Dictionary<string, object>, bool> filter) {
			ParseQuery<T> copy = Copy();
			copy.filters.Add(filter);
			return copy;
		}

		private ParseQuery<T> Copy() {
			ParseQuery<T> copy = new ParseQuery<T>(className);
			copy.filters.AddRange(filters);
			copy.includes.AddRange(includes);
			copy.orderKey = orderKey;
			copy.orderDescending = orderDescending;
			return copy;
		}

		private static object Field(string id, Dictionary<string, object> row, string key) {
			if (key == "objectId") {
				return id;
			}
			object value;
			return row.TryGetValue(key, out value) ? value : null;
		}

		private static bool ValuesEqual(object stored, object wanted) {
			if (wanted is ParseObject po) {
				return stored is ParsePointer p && po.ObjectId != null && p.ObjectId == po.ObjectId;
			}
			if (stored == null || wanted == null) {
				return stored == null && wanted == null;
			}
			if (ParseServer.IsNumber(stored) && ParseServer.IsNumber(wanted)) {
				return Convert.ToDouble(stored) == Convert.ToDouble(wanted);
			}
			return stored.Equals(wanted);
		}

		/// <summary>
		/// Orders stored values: numbers by value, strings ordinal, others by IComparable; nulls always last.
		/// </summary>
		private sealed class ValueOrder : IComparer<object> {
			private readonly bool descending;

			public ValueOrder(bool descending) {
				this.descending = descending;
			}

			public int Compare(object a, object b) {
				if (a == null || b == null) {
					return a == null ? (b == null ? 0 : 1) : -1;
				}
				int c;
				if (ParseServer.IsNumber(a) && ParseServer.IsNumber(b)) {
					c = Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
				} else if (a is string sa && b is string sb) {
					c = string.CompareOrdinal(sa, sb);
				} else if (a.GetType() == b.GetType() && a is IComparable ca) {
					c = ca.CompareTo(b);
				} else {
					c = 0;
				}
				return descending ? -c : c;
			}
		}
	}
}
