using UnityEngine;

namespace com.eltetro
{
    public class RemoteCoroutinable : MonoBehaviour //A hack around Unity not wanting to run a coroutine from an object that immediately gets destroyed
    {   
        public Coroutine StartRemoteCoroutine(System.Collections.IEnumerator routine)
        {
            return StartCoroutine(StartCoroutineAndDestroy(routine));
        }

        /// <summary>
        /// The routine runs on this object rather than the caller, so it outlives the caller; this
        /// object is destroyed only after the routine ends.
        /// </summary>
        public System.Collections.IEnumerator StartCoroutineAndDestroy(System.Collections.IEnumerator routine)
        {
            yield return StartCoroutine(routine);
            Destroy(gameObject);
        }
    }
}
