using UnityEngine;

namespace RemoteHierarchy {
	/// <summary>
	/// Hidden object of RemoteHierarchyServer: serves its clients once a frame on the main thread.
	/// </summary>
	class RemoteHierarchyServerPump : MonoBehaviour {
		void Update() {
			RemoteHierarchyServer.Poll();
		}
	}
}
