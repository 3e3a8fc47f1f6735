using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using com.eltetro;
using Assets.scripts.game.view.menu;

namespace Example
{
	/// <summary>
	/// A host step of the start (no part of a scene): a player's touches. On the title they tap the
	/// parents' button and a wrong answer to the riddle (the corner stays closed), then again and the
	/// right answer; in the parents' corner the settings tab, the facts toggle (off and on again), a
	/// language (German, then English again) and back; then Play. In the ocean they drag the view
	/// towards the open sea and a herring from the fish tray into the water, tap the locked herring
	/// puzzle in the puzzle tray (the purchase view opens; the start buys nothing), close that view
	/// and tap the free reef puzzle.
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
			IntroUIController intro = FindObjectOfType<IntroUIController>();
			yield return Tap("parents.button");
			yield return AnswerRiddle(false);
			Debug.Log("[host] parents' corner shown: " + intro.Visible);
			yield return Tap("parents.button");
			yield return AnswerRiddle(true);
			Debug.Log("[host] parents' corner shown: " + intro.Visible);
			yield return Tap("settings.tap");
			yield return Tap("facts.toggle");
			Debug.Log("[host] ShowFacts " + PlayerPrefs.GetString("ShowFacts"));
			yield return Tap("facts.toggle");
			Debug.Log("[host] ShowFacts " + PlayerPrefs.GetString("ShowFacts"));
			yield return Tap("German.button");
			Debug.Log("[host] language " + Localization.DefaultLanguage);
			yield return Tap("English.button");
			Debug.Log("[host] language " + Localization.DefaultLanguage);
			yield return Tap("back.button");
			Debug.Log("[host] Play pressed");
			yield return Tap("play.button");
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
			Debug.Log("[host] tapping the purchase view's close button");
			yield return Drag(purchase.transform.Find("close.button").position, null);
			yield return new WaitForSeconds(1f);
			Debug.Log("[host] purchase view alpha " + purchase.GetComponent<CanvasGroup>().alpha);
			yield return TapPuzzle("reef");
		}

		/// <summary>A finger taps the title's object of that name where the title's camera shows it.</summary>
		private static IEnumerator Tap(string name)
		{
			Camera title = GameObject.Find("intro.camera").GetComponent<Camera>();
			Debug.Log("[host] tapping " + name);
			yield return Drag(title.WorldToScreenPoint(GameObject.Find(name).transform.position), null);
			yield return new WaitForSeconds(0.4f);
		}

		/// <summary>Reads the riddle's question and taps the right answer (or another number).</summary>
		private static IEnumerator AnswerRiddle(bool right)
		{
			ParentsRiddle riddle = FindObjectOfType<ParentsRiddle>();
			string question = riddle.transform.Find("question").GetComponent<TextMesh>().text;
			string[] q = question.Split(' ');
			string answer = (q[1] == "+" ? int.Parse(q[0]) + int.Parse(q[2]) : int.Parse(q[0]) * int.Parse(q[2])).ToString();
			Debug.Log("[host] the riddle asks '" + question + "'");
			foreach (tk2dButton button in riddle.GetComponentsInChildren<tk2dButton>())
			{
				string label = button.GetComponent<TextMesh>().text;
				if (right ? label == answer : label != answer && label != "X")
				{
					yield return Tap(button.name);
					yield break;
				}
			}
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
