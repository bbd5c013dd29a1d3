// Stand-in for the SimpleJSON plug-in's array node, on System.Text.Json.
using System.Text.Json;

namespace CrossPromoSimpleJSON
{
	public class JSONArray : JSONNode
	{
		internal JSONArray(JsonElement element) : base(element)
		{
		}

		public int Count
		{
			get { return element.GetArrayLength(); }
		}

		public JSONArray AsArray
		{
			get { return this; }
		}

		public JSONNode this[int index]
		{
			// Each read wraps a new node, so two reads of one index are not ==; SimpleJSON returns
			// its one stored node each time.
			get { return Wrap(index >= 0 && index < Count ? element[index] : default(JsonElement)); }
		}
	}
}
