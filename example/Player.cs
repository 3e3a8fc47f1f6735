using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using com.eltetro;
using Assets.scripts.game.view.menu;

namespace Example
{
	/// <summary>
	/// A host step of the start (no part of a scene): a player's touches. On the title they press
	/// Play; in the ocean they drag the view towards the open sea and a herring from the fish tray
	/// into the water, tap the locked herring puzzle in the puzzle tray (the purchase view opens; the
	/// start answers no riddle and buys nothing), close that view and tap the free reef puzzle.
	/// </summary>
	public class Player : MonoBehaviour
	{
		public static void Begin()
		{
			DontDestroyOnLoad(new GameObject("[host] player").AddComponent<Player>().gameObject);
		}

		private IEnumerator Start()
		{
			while (GameObject.Find("play.button") == null)
			{
				yield return null;
			}
			yield return new WaitForSeconds(1f);
			Debug.Log("[host] Play pressed");
			GameObject.Find("play.button").GetComponent<tk2dButton>().SimulatePress();
			while (FindObjectOfType<GameMenuItem>() == null)
			{
				yield return null;
			}
			yield return new WaitForSeconds(1f);

			FingerCam view = GameObject.Find("aquarium.camera").GetComponent<FingerCam>();
			Debug.Log("[host] the ocean holds " + FindObjectsOfType(typeof(Fish)).Length + " creatures; the view is at "
				+ view.transform.position + " in zone " + view.CurrentZone);
			yield return Drag(new Vector2(700f, 500f), new Vector2(400f, 500f));
			yield return new WaitForSeconds(1f);
			Debug.Log("[host] the player dragged the view to " + view.transform.position + ", zone " + view.CurrentZone);
			Camera menu = GameObject.Find("menu.mainCamera").GetComponent<Camera>();
			yield return Drag(menu.WorldToScreenPoint(GameObject.Find("fishtray/tray.button").transform.position), null);
			yield return new WaitForSeconds(1f);
			Vector2 icon = menu.WorldToScreenPoint(GameObject.Find("tray.ocean/herring").transform.position);
			yield return Drag(icon, icon + new Vector2(0f, 300f));
			yield return new WaitForSeconds(1f);
			Debug.Log("[host] the player added herring from the tray; the ocean holds " + FindObjectsOfType(typeof(Fish)).Length + " creatures");

			yield return TapPuzzle("herring");
			IAPViewBehaviour purchase = FindObjectOfType<IAPViewBehaviour>();
			Debug.Log("[host] purchase view alpha " + purchase.GetComponent<CanvasGroup>().alpha + ", price label '" + purchase.GetComponentInChildren<Text>().text + "'");
			purchase.transform.Find("close.button").GetComponent<Button>().SimulateClick();
			yield return new WaitForSeconds(1f);
			yield return TapPuzzle("reef");
		}

		/// <summary>A finger taps the puzzle tray's icon where the menu camera shows it.</summary>
		private static IEnumerator TapPuzzle(string puzzle)
		{
			GameObject item = System.Array.Find(FindObjectsOfType<GameMenuItem>(), i => i.name == puzzle).gameObject;
			Debug.Log("[host] tapping the tray's " + puzzle + " icon");
			yield return Drag(GameMenuCamera.main.WorldToScreenPoint(item.transform.position), null);
			yield return new WaitForSeconds(1f);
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
