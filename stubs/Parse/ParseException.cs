// Stand-in for the Parse .NET client (ParseException): the error a refused request's task faults with.
using System;

namespace Parse {
	/// <summary>
	/// Why the in-memory server refused a request.
	/// </summary>
	public class ParseException : Exception {
		public ParseException(string message) : base(message) {
		}
	}
}
