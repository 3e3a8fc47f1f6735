using UnityEngine;

using Prime31;


public class FlurryAnalyticsSetup : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Starts the session when this component first runs.
        FlurryAnalytics.startSession("YOUR_FLURRY_API_KEY", false);
	}
}
