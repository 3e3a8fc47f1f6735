/*
 * Named scene descriptors, each built from a name, a number and an asset folder, plus a
 * pass-through to Scene's cross-context dispatcher. Numbers do not follow declaration order:
 * preloads use 4 to 8 and 13, the start screen 9 and the intro movie 10.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using com.eltetro;

namespace com.eltetro
{
	public class GameScene
	{
		public GameScene ()
		{
		}

		/// <summary>
		/// SoundEventData's Play and Stop dispatch their events through this scene's
		/// contextDispatcher.
		/// </summary>
		public static Scene MAIN = new Scene ("main", 0, "Assets/scenes/");
		
		public static Scene MENU = new Scene ("menu", 1, "Assets/scenes/game/");
		public static Scene BOARD = new Scene ("board", 2, "Assets/scenes/game/");
		public static Scene INTERRIM = new Scene ("interrim", 3, "Assets/scenes/game/");


		public static Scene STARTSCREEN = new Scene ("intro", 9, "Assets/scenes/");		
		public static Scene INTROMOVIE = new Scene ("movie", 10, "Assets/scenes/");
	
		public static Scene BoatPreload = new Scene ("boatPreload", 4, "Assets/scenes/");
		public static Scene HerringPreload = new Scene ("herringPreload", 5, "Assets/scenes/");
		public static Scene submarinePreload = new Scene ("submarinePreload", 6, "Assets/scenes/");
		public static Scene orcaPreload = new Scene ("orcaPreload", 7, "Assets/scenes/");
		public static Scene reefPreload = new Scene ("reefPreload", 8, "Assets/scenes/");
		public static Scene octopusPreload = new Scene ("octopusPreload", 13, "Assets/scenes/");		
		/// <summary>
		/// Reads and writes Scene.crossContextDispatcher itself, so a value set through either name
		/// is the same static.
		/// </summary>
		public static IEventDispatcher crossContextDispatcher {
			get{
				return Scene.crossContextDispatcher;
			}
			set{
				Scene.crossContextDispatcher = value;
			}
		}

	}
}
