/*
 * Holds the shared game state: the current user, a puzzle model and a sound model, plus three
 * value objects used by payoff code. GameModel builds its puzzle and sound models in its
 * constructor. It relays each PUZZLE_CHANGE event from the puzzle's dispatcher onto the
 * cross-context dispatcher, so listeners in other contexts hear it.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using strange.framework.api;
using com.eltetro;

namespace com.eltetro
{
	public class GameModel : AbstractModel, IModel, IGameModel
	{
		public GameModel () : base ()
		{
			_puzzle = new PuzzleModel ();
			puzzle.dispatcher.AddListener (GameBoardEvent.PUZZLE_CHANGE, OnPuzzleChange);

			_sound = new SoundModel ();
		}

		public UserVO user {
			get;
			set;
		}

		PuzzleModel _puzzle;
		public PuzzleModel puzzle {
			get {
				return _puzzle;
			}
		}

		void OnPuzzleChange (strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
		{
			// Forwards the same event object unchanged. crossContextDispatcher must be available
			// by the time a puzzle change fires.
			crossContextDispatcher.Dispatch (evt);
		}

		SoundModel _sound;
		public SoundModel sound {
			get {
				return _sound;
			}
		}
	}

	public class PayoffDumboAnswerVO
	{

		public GameObject gameObject;
		
		public bool isCorrect;

		public PayoffDumboColorVO color;

		public bool isAnswerOption;

		/// <summary>
		/// A new answer starts as neither correct nor an answer option. Its color stays null until
		/// assigned.
		/// </summary>
		public PayoffDumboAnswerVO (GameObject obj)
		{
			gameObject = obj;
			isCorrect = false;
			isAnswerOption = false;

		}
	}

	public class PayoffDumboColorVO
	{

		public string colorName;

		public Color color;

		public int id;
		public int colorID;

		public UnityEngine.GameObject prefab;

		public string soundID;
		public List<string> hintSounds;

		public PayoffDumboColorVO ()
		{
		}

		/// <summary>
		/// colorID is left at zero here; only id takes indx.
		/// </summary>
		public PayoffDumboColorVO (int indx, UnityEngine.GameObject fab, string sndId, List<string> hint, Color col, string name)
		{
			id = indx;
			prefab = fab;
			color = col;
			soundID = sndId;
			hintSounds = hint;
			colorName = name;
		}
	}

	public class PayoffSpriteVO
	{

		public GameObject gameObject;

		public Vector3 initPos;

		public PayoffSpriteVO (GameObject obj)
		{
			gameObject = obj;
		}
	}
}
