// Stand-in for the maker's analytics (Acme.Analytics): each event is written to the log as one line, nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace Acme.Analytics
{
	public class AnalyticsManager
	{
		public void Event(string name, Dictionary<string, object> parameters = null) =>
			UnityEngine.Debug.Log("[Analytics] " + name + (parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value))));
	}
}
