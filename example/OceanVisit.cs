using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.eltetro;

namespace Example
{
	/// <summary>
	/// Host steps of the start (issue 7): a player who taps Play on the title and then, in the ocean,
	/// drags the view towards the open sea and drags a fish from the fish tray into the water.
	/// </summary>
	public class OceanVisit : MonoBehaviour
	{
		public static void Join()
		{
			SceneManager.sceneLoaded += (scene, mode) =>
			{
				if (scene.name == GameScene.STARTSCREEN.id || scene.name == GameScene.MENU.id)
				{
					new GameObject("host.player").AddComponent<OceanVisit>();
				}
			};
		}

		private IEnumerator Start()
		{
			yield return new WaitForSeconds(1.5f);
			if (Application.loadedLevelName == GameScene.STARTSCREEN.id)
			{
				Debug.Log("[host] the player taps Play");
				GameObject.Find("play.button").GetComponent<tk2dButton>().SimulatePress();
				yield break;
			}
			FingerCam view = GameObject.Find("aquarium.camera").GetComponent<FingerCam>();
			Debug.Log("[host] the ocean holds " + FindObjectsOfType(typeof(Fish)).Length + " creatures; the view is at "
				+ view.transform.position + " in zone " + view.CurrentZone);
			yield return Drag(new Vector2(700f, 500f), new Vector2(400f, 500f));
			yield return new WaitForSeconds(1f);
			Debug.Log("[host] the player dragged the view to " + view.transform.position + ", zone " + view.CurrentZone);

			Camera menu = GameObject.Find("menu.mainCamera").GetComponent<Camera>();
			yield return Drag(menu.WorldToScreenPoint(GameObject.Find("tray.button").transform.position), null);
			yield return new WaitForSeconds(1f);
			Vector2 icon = menu.WorldToScreenPoint(GameObject.Find("tray.ocean/herring").transform.position);
			yield return Drag(icon, icon + new Vector2(0f, 300f));
			yield return new WaitForSeconds(1f);
			Debug.Log("[host] the player added herring from the tray; the ocean holds " + FindObjectsOfType(typeof(Fish)).Length + " creatures");
		}

		/// <summary>A finger down at from, moved to to over half a second (a tap when to is null), then lifted.</summary>
		private static IEnumerator Drag(Vector2 from, Vector2? to)
		{
			EngineHost.TouchDown(0, from);
			yield return null;
			for (int i = 1; to.HasValue && i <= 30; i++)
			{
				EngineHost.TouchMove(0, Vector2.Lerp(from, to.Value, i / 30f));
				yield return null;
			}
			EngineHost.TouchUp(0);
			yield return null;
		}
	}
}
