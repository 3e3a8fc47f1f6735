using System.Collections;
using UnityEngine;
using com.eltetro;

namespace Example
{
	/// <summary>
	/// TEMPORARY (issue 9 only; to be dropped at merge for example/SceneRouter.cs): places the
	/// "intro" scene, and stands in for the "movie" scene, which loads the title screen once its
	/// movie has played.
	/// </summary>
	public static partial class Scenes
	{
		static partial void PlaceIntro();

		static partial void PlaceScene(string name)
		{
			if (name == GameScene.STARTSCREEN.id)
			{
				PlaceIntro();
			}
			else if (name == GameScene.INTROMOVIE.id)
			{
				new GameObject("movie").AddComponent<MovieEndTemp>();
			}
		}
	}

	public class MovieEndTemp : MonoBehaviour
	{
		private IEnumerator Start()
		{
			yield return new WaitForSeconds(3f);
			GameScene.MAIN.contextDispatcher.Dispatch(MainEvent.LOAD_START_SCREEN);
		}
	}
}
