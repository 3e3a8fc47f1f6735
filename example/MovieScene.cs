using UnityEngine;
using System.Collections;
using com.eltetro;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// The "movie" scene: the intro movie. Its own script is not among the game's files; the host
		/// places one that does its part: once the movie has played, it asks the main context for the
		/// title (LOAD_START_SCREEN).
		/// </summary>
		public static void PlaceMovie()
		{
			new GameObject("movie").AddComponent<IntroMovie>();
		}
	}

	/// <summary>
	/// Host stand-in for the movie scene's script: plays for Seconds of simulated time, then loads the
	/// title screen straight away, as LoadStartScreenCommand does (the movie is itself the loading
	/// screen, so no interrim hop is needed).
	/// </summary>
	public class IntroMovie : MonoBehaviour
	{
		public float Seconds = 3f;

		IEnumerator Start()
		{
			yield return new WaitForSeconds(Seconds);
			Debug.Log("[host] intro movie ended");
			GameScene.MAIN.contextDispatcher.Dispatch(MainEvent.LOAD_START_SCREEN);
		}
	}
}
