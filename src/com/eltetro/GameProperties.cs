/*
 * Global static settings: the default puzzle id and indexes, and the three context prefabs. The
 * debug and pause flags read and write through to CoreProperties, so both names always see the
 * same value.
 */
using UnityEngine;

using com.eltetro;

namespace com.eltetro
{
	public static class GameProperties
	{

		static public string defaultPuzzleId;
		static public int defaultPuzzleFrameIndex;
		static public int defaultPuzzlePieceIndex;



		//
		//	Context Prefab setting
		//
			
		static public GameObject mainContext;
		static public GameObject gameMenuContext;
		static public GameObject gameBoardContext;

		static public bool debug{
			get {
				return CoreProperties.debug;
			}
			set {
				CoreProperties.debug = value;
			}
		}
		static public bool gamePaused{
			get {
				return CoreProperties.gamePaused;
			}
			set {
				CoreProperties.gamePaused = value;
			}
		}


	}
}
