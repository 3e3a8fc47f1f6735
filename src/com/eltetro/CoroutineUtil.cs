/*
 * Runs coroutines on a new GameObject named "coroutine" that carries a RemoteCoroutinable, so the
 * routine does not depend on the caller's own MonoBehaviour. Each call creates a new host object.
 * When persistent is true, the host survives scene loads. WaitThenCallback waits the given scaled
 * seconds and then calls the callback.
 */
using System.Collections;
using UnityEngine;

namespace com.eltetro
{
	public class CoroutineUtil
	{
		public static Coroutine StartCoroutine(IEnumerator routine, bool persistent = false)
		{
			GameObject go = new GameObject("coroutine");
			if(persistent)
				GameObject.DontDestroyOnLoad(go);
			
			RemoteCoroutinable cr = go.AddComponent<RemoteCoroutinable>();
			return cr.StartRemoteCoroutine(routine);
		}

		public static IEnumerator WaitThenCallback(float time, System.Action callback)
		{
			yield return new WaitForSeconds(time);
			callback();
		}
	}
}
