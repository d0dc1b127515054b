// A stand-in for the Unity engine, not Unity: UI holders, and the ad and analytics services, which reach no server.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text = "";
	}

	public class Button : Behaviour {
	}

	public class Image : Behaviour {
	}
}

namespace UnityEngine.Advertisements {

	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	// ready once initialised; an ad shown is watched to the end
	public static class Advertisement {
		static bool initialized;

		public static void Initialize (string gameId, bool testMode) {
			initialized = true;
		}

		public static bool IsReady () {
			return initialized;
		}

		public static void Show (string placementId, ShowOptions options) {
			Debug.Log ("Advertisement: ad '" + placementId + "' shown and watched to the end");
			options.resultCallback (ShowResult.Finished);
		}
	}
}

namespace UnityEngine.Analytics {

	// prints the event and its values in place of sending them
	public static class Analytics {
		public static void CustomEvent (string customEventName, IDictionary<string, object> eventData) {
			Debug.Log ("Analytics: " + customEventName + " " + string.Join (", ", eventData.Select (p => p.Key + "=" + p.Value)));
		}
	}
}

namespace UnityEngine.Networking {

	// nothing in the game uses networking; this type lets its using compile
	public class NetworkBehaviour : MonoBehaviour {
	}
}
