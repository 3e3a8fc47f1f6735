/*
 * Maps game-board events to sound effects and background music, and sends every play, stop and
 * loop request through GameScene.MAIN.contextDispatcher. On registration it fills binding tables
 * in TheMassiveBindingFunction. Once the board is active, board events go to PatchbayMan.
 * PatchbayMan turns each event into a run-together key with Stringify, then plays every sound
 * bound to that exact key, or else the first conditional binding whose key is a substring of it.
 * After that it starts any sequential playlist for the key. Sequences advance one sound at a time
 * through completion callbacks in DequeueAndPlay. The shared counter activePlaylistID lets a newer
 * exact-match event or sequence stop the rest of an older one. Puzzle-start and payout events also
 * kill and restart the highlife music loop, depending on the stored music preference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace com.eltetro
{
	/// <summary>
	/// Listens on its own context dispatcher for board activation and on the board context's
	/// dispatcher for board events. Every audio request it makes goes to the main context
	/// dispatcher rather than to the view.
	/// </summary>
	public class SoundMediator : EventMediator
	{
		/// <summary>
		/// Values stored under the "type" key of a table built by makePlaylist.
		/// </summary>
		private enum PlaylistType
		{
			Shuffle,
			Concurrent,
			Serial
		}

		/// <summary>
		/// Set by injection before OnRegister runs, where init is called once before any binding
		/// exists.
		/// </summary>
		[Inject]
		public SoundView view { get; set; }

		[Inject]
		public IGameModel model { get; set; }

		/// <summary>
		/// Exact-match bindings keyed by the full Stringify string. Each value is a Hashtable row
		/// with "normal" (List&lt;string&gt;, all played), "random" (List&lt;string&gt;, one drawn
		/// per event) and "forceConditional" (bool). A hit here takes priority over every
		/// conditional binding and advances activePlaylistID.
		/// </summary>
		Hashtable _bindings;
		/// <summary>
		/// Substring bindings. A row fires when its key occurs anywhere inside the event string and
		/// no exact binding matched. Rows hold only "normal" and "random".
		/// </summary>
		Hashtable _conditionalBindings;
		/// <summary>
		/// Rows whose "normal" list is played one sound after another by DequeueAndPlay. They are
		/// looked up by exact key after the immediate sounds of the same event have been
		/// dispatched.
		/// </summary>
		Hashtable sequentialBindings;
		/// <summary>
		/// Same row shape as the other tables, filled by makeBindingDelayedUntilSilence.
		/// </summary>
		Hashtable delayedBindings;

		/// <summary>
		/// Names of sounds dispatched and not yet reported finished. Each play adds an entry and
		/// its completion callback removes one occurrence, so a sound started twice appears twice
		/// until both copies finish.
		/// </summary>
		List<string> playing;

		/// <summary>
		/// Board context dispatcher captured in OnGameBoardActive and null until then. The listener
		/// removal in OnMainMenuInActive therefore depends on the board having been activated
		/// first.
		/// </summary>
		IEventDispatcher _boardDispatcher;

		/// <summary>
		/// Token naming the one sequence allowed to keep advancing. It rises by one on every
		/// exact-binding hit and once more when a sequence starts. A running sequence compares its
		/// own id against it before each next step.
		/// </summary>
		int activePlaylistID;

		/// <summary>
		/// Order matters here. The four tables and the playing list must exist before
		/// TheMassiveBindingFunction writes into them, and before any board event can reach
		/// PatchbayMan.
		/// </summary>
		public override void OnRegister ()
		{
			// Only activation listeners are attached here; board event listeners wait until the
			// board dispatcher is known.
			dispatcher.AddListener (MainEvent.GAME_BOARD_ACTIVE, OnGameBoardActive);

			dispatcher.AddListener (MainEvent.GAME_BOARD_INACTIVE, OnGameBoardInActive);


			view.init ();

			_bindings = new Hashtable ();

			_conditionalBindings = new Hashtable ();

			sequentialBindings = new Hashtable ();

			delayedBindings = new Hashtable ();


			playing = new List<string> ();

			TheMassiveBindingFunction ();
		}

		void OnMainMenuActive (IEvent evt)
		{

		}

		/// <summary>
		/// Detaches exactly the listeners OnGameBoardActive attaches, including both PUZZLE_START
		/// handlers. Each RemoveListener pairs with one AddListener there, so adding a board
		/// listener means adding its removal here too.
		/// </summary>
		void OnMainMenuInActive (IEvent evt)
		{
			_boardDispatcher.RemoveListener (GameBoardEvent.PUZZLE_COMPLETE, PatchbayMan);

			_boardDispatcher.RemoveListener (GameBoardEvent.FRAME_COMPLETE, PatchbayMan);

			_boardDispatcher.RemoveListener (GameBoardEvent.GROUP_COMPLETE, PatchbayMan);

			_boardDispatcher.RemoveListener (GameBoardEvent.PIECE_COMPLETE, PatchbayMan);

			_boardDispatcher.RemoveListener (GameBoardEvent.PIECE_DOWN, PatchbayMan);

			_boardDispatcher.RemoveListener (GameBoardEvent.PIECE_RETURN, PatchbayMan);

			_boardDispatcher.RemoveListener (GameBoardEvent.PIECE_UP, PatchbayMan);

			_boardDispatcher.RemoveListener (GameBoardEvent.PUZZLE_START, HandleLoops);

			_boardDispatcher.RemoveListener (GameBoardEvent.PUZZLE_START, PatchbayMan);

			_boardDispatcher.RemoveListener (GameBoardEvent.PAYOUT_INIT, PayoutInit);

			_boardDispatcher.RemoveListener (GameBoardEvent.PAYOUT_START, PayoutStart);

		}

		void OnGameBoardActive (IEvent evt)
		{
			// Stored for the later removal in OnMainMenuInActive, which must act on the same
			// dispatcher the listeners were added to.
			_boardDispatcher = GameScene.BOARD.contextDispatcher;

			// Stops any effects still sounding from before the board opened. The request names the
			// "SoundFX" category that every effect played by this class uses.
			SoundEventData data = new SoundEventData ("bb", EmptyCallback, -1, "SoundFX");

			GameScene.MAIN.contextDispatcher.Dispatch (SoundEvent.STOP_ALL, data);

			_boardDispatcher.AddListener (GameBoardEvent.PUZZLE_COMPLETE, PatchbayMan);

			_boardDispatcher.AddListener (GameBoardEvent.FRAME_COMPLETE, PatchbayMan);

			_boardDispatcher.AddListener (GameBoardEvent.GROUP_COMPLETE, PatchbayMan);

			_boardDispatcher.AddListener (GameBoardEvent.PIECE_COMPLETE, PatchbayMan);

			_boardDispatcher.AddListener (GameBoardEvent.PIECE_DOWN, PatchbayMan);

			_boardDispatcher.AddListener (GameBoardEvent.PIECE_RETURN, PatchbayMan);

			_boardDispatcher.AddListener (GameBoardEvent.PIECE_UP, PatchbayMan);

			// PUZZLE_START has two listeners: HandleLoops resets the music loop, and PatchbayMan
			// plays any sounds bound to the start event.
			_boardDispatcher.AddListener (GameBoardEvent.PUZZLE_START, HandleLoops);

			_boardDispatcher.AddListener (GameBoardEvent.PUZZLE_START, PatchbayMan);

			_boardDispatcher.AddListener (GameBoardEvent.PAYOUT_INIT, PayoutInit);

			_boardDispatcher.AddListener (GameBoardEvent.PAYOUT_START, PayoutStart);

		}

		void OnGameBoardInActive (IEvent evt)
		{
			// Same stop-all request as on activation, so effects do not outlast the board.
			SoundEventData data = new SoundEventData ("bb", EmptyCallback, -1, "SoundFX");

			GameScene.MAIN.contextDispatcher.Dispatch (SoundEvent.STOP_ALL, data);

		}

		/// <summary>
		/// Fills the binding tables once, at registration. Keys are the strings Stringify builds
		/// from an event: the type, then the puzzle, frame, group and piece ids with no separators.
		/// Each literal here must match those ids exactly, spaces and file suffixes included. Exact
		/// keys win over conditional ones, and a sequential key runs in addition to whichever
		/// immediate sounds matched.
		/// </summary>
		public void TheMassiveBindingFunction ()
		{
			MakeBinding ("marcoscared", "marcoscared");

			MakeBinding ("piperscared", "piperscared");

			MakeBinding ("subswirl", "subswirl");

			MakeBinding ("shipunder", "shipunder");

			MakeBinding ("shipTurn", "shipTurn");

			MakeBinding ("jumpCrew", "jumpCrew");

			MakeBinding ("splashSub", "splashSub");

			MakeBinding ("splashBoat", "splashBoat");

			MakeBinding ("splash", "splash");

			MakeBinding ("trayopen", "trayopen");

			MakeBinding ("trayclose", "trayclose");

			MakeBinding ("click", "click");

			MakeBinding ("bubble_grow", "bubble_grow");

			MakeBinding ("bubble_pop", "bubble_pop");

			MakeBinding ("tray_splash", "tray_splash");

			MakeBinding ("splash", "splash");

			MakeBinding ("placefish", "placefish");

			MakeBinding ("pufferinflate", "pufferinflate");

			MakeBinding ("pufferdeflate", "pufferdeflate");

			MakeBinding ("sharkbite", "sharkbite");

			MakeBinding ("blowhole", "blowhole");

			MakeBinding ("bluewhale01", "bluewhale01");

			MakeBinding ("bluewhale02", "bluewhale02");

			MakeBinding ("dolphin01", "dolphin01");

			MakeBinding ("dolphin02", "dolphin02");

			MakeBinding ("shiprev", "shiprev");

			MakeBinding ("shiprunloop", "shiprunloop");

			MakeBinding ("subenginestop", "subenginestop");

			MakeBinding ("subrev01", "subrev01");

			MakeBinding ("subrunloop01", "subrunloop01");

			// This conditional key is just the event type, so it matches every PIECE_RETURN string
			// that has no exact binding.
			MakeConditionalBinding ("" + GameBoardEvent.PIECE_RETURN, "whistle");

			var random1List = new List<string> { "wrongplace" };

			// This second call for the same key takes the merge branch, so "wrongplace" goes into
			// the random pool of the existing row. A return then plays "whistle" plus one draw
			// from a one-item pool, both at once.
			MakeConditionalBinding ("" + GameBoardEvent.PIECE_RETURN, random1List, true);

			var random1ListB = new List<string> { "greatjob", "nicework", "awesome", "youdidit", "terrific" };

			// Catches every FRAME_COMPLETE that has no exact binding, whatever the puzzle.
			MakeConditionalBinding ("" + GameBoardEvent.FRAME_COMPLETE, "framecomplete");

			MakeConditionalBinding ("" + GameBoardEvent.PUZZLE_COMPLETE, "puzzleend");


			MakeBinding ("fact_1", "fact_1");

			MakeBinding ("fact_2", "fact_2");

			MakeBinding ("fact_3", "fact_3");

			MakeBinding ("fact_4", "fact_4");

			MakeBinding ("fact_5", "fact_5");

			MakeBinding ("fact_6", "fact_6");

			MakeBinding ("fact_7", "fact_7");

			MakeBinding ("fact_8", "fact_8");

			MakeBinding ("fact_9", "fact_9");





			MakeBinding ("orcaintro", "orcaintro");

			MakeBinding ("orca_back_flipper", "orca_back_flipper");

			MakeBinding ("orca_front_flipper", "orca_front_flipper");



			var random2List = new List<string> { "reefplace01", "reefplace02", "reefplace03", "reefplace04" };

			// Any orca piece completion without an exact binding plays one of four placement
			// sounds. An exact binding for a piece replaces this pool entirely rather than adding
			// to it.
			MakeConditionalBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orca", random2List, true);

			MakeConditionalBinding ("" + GameBoardEvent.PIECE_DOWN + "orca", "babyclick");



			// The next call repeats this key, so MakeBinding appends and the row's normal list
			// becomes ["orca_dorsal", "orca_fin"]. Both are dispatched together.
			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe0orca top fintop fin", "orca_dorsal");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe0orca top fintop fin", "orca_fin");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe0orca flippers prefab groupback flipper", "orca_back_flipper");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe0orca flippers prefab groupback flipper", "orca_fin");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe0orca flippers prefab groupfront flipper", "orca_fin");

			var orcaFrontFlipperList = new List<string> { "orca_front_flipper", "orca_steer" };

			// Trace for this key: PatchbayMan finds the exact row holding "orca_fin", plays it,
			// and raises activePlaylistID, say from 4 to 5. It then finds this sequence, raises
			// the id to 6 and plays "orca_front_flipper". When that finishes, "orca_steer" plays
			// only if the id is still 6.
			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe0orca flippers prefab groupfront flipper", orcaFrontFlipperList);



			var orcaBlowholeList = new List<string> { "orca_blowhole", "orca_blowhole_desc" };
			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe0orca blow holeblowhole", orcaBlowholeList);

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe0orca blow holeblowhole", "blowhole");

			MakeBinding ("" + GameBoardEvent.GROUP_COMPLETE + "orcaframe0orca top fin", "dorsal");

			var orcaMovementList = new List<string> { "orca_fluke", "orca_forward", "orcacompleted" };
			makeSequentialBinding ("" + GameBoardEvent.GROUP_COMPLETE + "orcaframe0orca interactive", orcaMovementList);



			// Keys must equal the Stringify output character for character, trailing spaces
			// included. Even a one-sound sequence raises activePlaylistID, so it stops the
			// remaining steps of any earlier sequence.
			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe1mammal groupdolphin ", new List<string> { "orca_dolphin" });

			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe1mammal groupseal ", new List<string> { "orca_seal" });

			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe1mammal groupsealioin", new List<string> { "orca_sealion" });

			var orcaWhaleSongList = new List<string> { "orca_humpback", "orca_whalesong_desc" };
			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe1mammal grouphumpback", orcaWhaleSongList);

			// Same key as the sequence above, so this immediate sound is dispatched at the moment
			// the sequence's first sound starts.
			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe1mammal grouphumpback", "orca_whalesong");

			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe1mammal groupporpoise", new List<string> { "orca_porpoise" });

			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe1mammal groupseaotter", new List<string> { "orca_otter" });

			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe1mammal grouppolarbear", new List<string> { "orca_bear" });

			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe1mammal groupdugang", new List<string> { "orca_dugang" });

			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe1mammal groupmanatee", new List<string> { "orca_manatee" });

			var orcaTusksList = new List<string> { "orca_walruss", "orca_outro" };
			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "orcaframe1mammal groupwalruss", orcaTusksList);

			MakeBinding ("boatintro", "boatintro");

			MakeConditionalBinding ("" + GameBoardEvent.PIECE_DOWN + "boat", "boatdrop");

			var random3List = new List<string> { "boatclick", "boathammer" };
			MakeConditionalBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boat", random3List, true);

			// A null conditional destination is stored as a single null entry. When this row is
			// the match, PatchbayMan skips that entry and a boat pick-up is silent.
			MakeConditionalBinding ("" + GameBoardEvent.PIECE_UP + "boat", null);

			MakeConditionalBinding ("" + GameBoardEvent.GROUP_COMPLETE + "boat", "genericpositive");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe0hospital groupfire e 1", "boatscubatanks");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe0hospital groupfire e 2", "boatscubatanks");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe0hospital groupfire e 3", "boatscubatanks");

			MakeBinding ("" + GameBoardEvent.GROUP_COMPLETE + "boatframe0engine room group", "engineroom");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe0engine room groupengine girl", "scribble");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe0engine room groupengine", "boat_engineshort");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe0engine room groupengine", "boatengine");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe1captain groupwheel", "boatwheel");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe2lifeboatfun groupcrane", "boatcrane");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe2lifeboatfun groupcrane", "boatcrane_sfx");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe0stairwell groupyellow tank", "steampuff");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe1hold grouptank", "boatscubatanks");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe1kitchen grouppot", "boatkitchen");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe1kitchen groupkettle", "boatkitchen");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe1kitchen grouppots hanging", "boatkitchen");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe0stairwell groupsteam pipe", "boatsteam");

			var random4List = new List<string> { "boatbox1", "boatbox2" };

			// For a new key the row stores random4List itself, so several keys share one list
			// instance. HandleResponse only reads it, and the merge branch builds a new list
			// instead of changing it. Each hit draws one of the two box sounds.
			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe0stairwell grouplil crate", random4List, true);

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe0stairwell groupbig crate", random4List, true);

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe1hold groupcrateS", random4List, true);

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe1hold groupbarrels", random4List, true);

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe1hold groupbarrel", random4List, true);

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe1hold groupcrate", random4List, true);

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe1hold groupbig crate", random4List, true);

			// This key already has "boatscubatanks" from an earlier call, so completing the piece
			// plays both sounds.
			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe1hold grouptank", "steampuff");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe1hold groupgreen crates", random4List, true);

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe1hold grouplil guys", "micejump");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe2boat complete groupbarrel copy 2", random4List, true);

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe2boat complete groupbarrel copy", random4List, true);

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe2boat complete groupbarrel", random4List, true);

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe2boat complete groupsmoke stack 1", "boatshiphorn");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe2boat complete groupsmoke stack 2", "boatshiphorn");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe2boat complete groupcrane", "boatcrane");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe2boat complete grouprudder", "boat_rudder");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe2boat complete groupgull 1", "gull 1");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe2boat complete groupgull 2", "gull 2");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe2boat complete groupgull 3", "gull 1");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe2boat complete groupsupport wires", "bowstring");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe2boat complete grouplil dudes", "quickjump_pink_sub_girl");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe1captain room group2map", "mapmove");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe1captain groupgreen guy", "helmsman_hat_pop_wave");

			MakeBinding ("" + GameBoardEvent.GROUP_COMPLETE + "boatframe2lifeboatfun group", "lifeboatcomplete");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe2boat complete grouprudder", "rudder");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe0bunk groupsleepy guy", "boatsleeping");

			MakeBinding ("" + GameBoardEvent.GROUP_COMPLETE + "boatframe0bunk group", "cabincomplete");

			MakeBinding ("" + GameBoardEvent.GROUP_COMPLETE + "boatframe0bunk group", "genericpositive");

			MakeBinding ("" + GameBoardEvent.GROUP_COMPLETE + "boatframe0hospital group", "thesickbaydesc");

			MakeBinding ("" + GameBoardEvent.GROUP_COMPLETE + "boatframe0hospital group", "genericpositive");

			MakeBinding ("" + GameBoardEvent.GROUP_COMPLETE + "boatframe1hold group", "holdcomplete");

			MakeBinding ("" + GameBoardEvent.GROUP_COMPLETE + "boatframe1hold group", "genericpositive");

			MakeBinding ("" + GameBoardEvent.GROUP_COMPLETE + "boatframe1kitchen group", "genericpositive");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe1kitchen groupchef", "cookspoon01");

			var galleyCompleteList = new List<string> { "boat_letseat", "galleycomplete" };
			makeSequentialBinding ("" + GameBoardEvent.GROUP_COMPLETE + "boatframe1kitchen group", galleyCompleteList);

			MakeBinding ("" + GameBoardEvent.GROUP_COMPLETE + "boatframe1captain group", "bridgecomplete");

			MakeBinding ("" + GameBoardEvent.GROUP_COMPLETE + "boatframe1captain group", "genericpositive");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe2boat complete groupflag", "flagflap");

			MakeBinding ("" + GameBoardEvent.GROUP_COMPLETE + "boatframe2lifeboatfun group", "lifeboat");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe2boat complete groupegg man", "ahoy");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "boatframe2boat complete groupboat final", "barrel");

			// Three normal sounds on one exact key. The key carries no frame, group or piece text,
			// so it matches only a completion event whose ids are null or empty. When it matches,
			// the generic PUZZLE_COMPLETE conditional is skipped, so only these three play.
			MakeBinding ("" + GameBoardEvent.PUZZLE_COMPLETE + "boat", "wholeshipcomplete");

			MakeBinding ("" + GameBoardEvent.PUZZLE_COMPLETE + "boat", "puzzleend");

			MakeBinding ("" + GameBoardEvent.PUZZLE_COMPLETE + "boat", "framecomplete");


			MakeBinding ("submarineintro", "submarineintro");

			MakeConditionalBinding ("" + GameBoardEvent.PIECE_DOWN + "submarine", "boatdrop");

			// Reuses the boat's random3List instance for submarine piece completions.
			MakeConditionalBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarine", random3List, true);

			MakeConditionalBinding ("" + GameBoardEvent.PIECE_UP + "submarine", null);



			var submarineEngineDescList = new List<string> { "motor", "submotor_desc" };
			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0last groupengine", submarineEngineDescList);



			var submarineArmDescList = new List<string> { "subarm", "subarm_desc" };
			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0first groupcrane arm", submarineArmDescList);

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0first groupcrane arm", "subarm_fx");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0back wall groupradio", "radio");


			var submarinePortholeDescList = new List<string> { "subviewport", "subviewport_desc" };
			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0portholes and pipesback porthole1", submarinePortholeDescList);



			var submarineSonarDescList = new List<string> { "subsonar", "subsonar_desc" };
			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0back wall groupsonar", submarineSonarDescList);

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0back wall groupbuttons", "computer");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0back wall grouplaunchpad", "computer");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0back wall grouppropeller cover", "barrel");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0first grouppropeller", "propeller");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0first grouppropeller", "subengineshort");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0last groupleft mate", "crewjump");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0last grouptower matey", "periscope");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0last groupengine", "subengineshort");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0last groupsteering wheel", "boatwheel");


			var pipes = new List<string> { "pipe1", "pipe2" };

			// One draw from the two pipe sounds per hit; the same list instance also serves the
			// left pipe key below.
			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0back wall groupmiddle pipe", pipes, true);


			var submarinePilotDescList = new List<string> { "subpilot", "subpilot_desc" };
			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0last groupcaptain", submarinePilotDescList);

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0back wall groupleft pipe", pipes, true);

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0back wall groupback right porthole", "window");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0back wall groupback middle porthole", "window");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0back wall groupback left porthole", "window");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0last grouptank 1", "boatscubatanks");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0last grouptower matey", "subperiscope");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0last grouptank 2", "boatscubatanks");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0last groupsub outside", "barrel");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0last groupleft porthole", "window");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0last groupright porthole", "window");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0last groupleft mate", "subscientist");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "submarineframe0last groupfront window", "window");

			MakeBinding ("" + GameBoardEvent.PUZZLE_COMPLETE + "submarine", "youbuiltasubmarine");

			MakeBinding ("" + GameBoardEvent.PUZZLE_COMPLETE + "submarine", "puzzleend");

			MakeBinding ("" + GameBoardEvent.PUZZLE_COMPLETE + "submarine", "framecomplete");


			MakeBinding ("herring_tailfin", "herring_tailfin");

			MakeBinding ("herring_bottomfin", "herring_bottomfin");

			MakeBinding ("herring_frontflipper", "herring_frontflipper");

			MakeBinding ("herring_topfin", "herring_topfin");

			MakeBinding ("herring_gills", "herring_gills");

			MakeBinding ("herring_scales", "herring_scales");

			MakeBinding ("herring_tailfin_info", "herring_tailfin_info");

			MakeBinding ("herring_gills_info", "herring_gills_info");




			// Herring completions without an exact key draw from the same four-sound pool instance
			// as the orca.
			MakeConditionalBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herring", random2List, true);

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe0herring allbotton fin", "herring_bottomfin");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe0herring allfront flipper", "herring_frontflipper");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe0herring alltop fin", "herring_topfin");



			var herring_TailFinList = new List<string> { "herring_caudalfin", "herring_caudalfin_desc" };
			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe0herring alltail fin", herring_TailFinList);



			// No exact key exists for this piece, so the herring conditional pool fires
			// immediately and this one-sound sequence starts right after.
			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe0herring allscales", new List<string> { "herring_scales" });



			var herring_GillsList = new List<string> { "herring_gills", "herring_gills_desc" };
			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe0herring allgills", herring_GillsList);

			makeSequentialBinding ("" + GameBoardEvent.GROUP_COMPLETE + "herringframe0herring all", new List<string> { "herring" });

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe1reef 1 groupherring copy 8", "herring_school_complete");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe1reef 1 groupherring copy 6", "herring_eatplankton");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe1reef 1 groupherring copy 3", "herring_aresmall");

			MakeBinding ("" + GameBoardEvent.FRAME_COMPLETE + "herringframe1", "herring_scale_up");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe2reef 1 grouptuna", "herring_tuna");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe2reef 1 groupreef shark", "herring_tigershark");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe2reef 1 groupbarracuda", "herring_barracuda");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe2reef 1 groupspotted eagle ray", "herring_spottedeagleray");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe2reef 1 groupanglerfish", "herring_anglerfish");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe2reef 1 grouplantrnfish", "herring_lantrnfish");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe2reef 1 groupparrotfish", "herring_parrotfish");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe2reef 1 groupseahorse", "herring_seahorse");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe2reef 1 groupseahorse", "seahorse_fx");

			var herring_ViperfishDescList = new List<string> { "herring_viperfish", "herring_complete" };

			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "herringframe2reef 1 groupviperfish", herring_ViperfishDescList);

			// A null destination is stored as a one-element list holding null. The event still
			// counts as an exact hit, so conditional bindings are never consulted and
			// activePlaylistID still rises, yet PatchbayMan skips the null entry and plays
			// nothing.
			MakeBinding ("" + GameBoardEvent.PUZZLE_START + "dumbo", null);

			MakeBinding ("" + GameBoardEvent.PUZZLE_COMPLETE + "dumbo", null);

			MakeConditionalBinding ("" + GameBoardEvent.PIECE_DOWN + "octopus", "babyclick");

			var random5List = new List<string> { "reefplace01", "reefplace02", "reefplace03", "reefplace04" };

			MakeConditionalBinding ("" + GameBoardEvent.PIECE_COMPLETE + "octopus", random5List, true);

			MakeConditionalBinding ("" + GameBoardEvent.PIECE_UP + "octopus", "genericrelease");

			var octopusHeadDescList = new List<string> { "oct_head", "oct_headFact" };
			// These keys include a ".png" suffix in the piece text. Any change to those ids breaks
			// the exact match, and the event then gets only the octopus conditional pool.
			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "octopusframe0head groupOctopus-Head.png", octopusHeadDescList);

			var octopusMantleDescList = new List<string> { "oct_mantle", "oct_mantleFact" };
			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "octopusframe0mantle groupOctopus_Mantle.png", octopusMantleDescList);

			var octopusLegDescList = new List<string> { "oct_arm", "oct_armStretch" };
			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "octopusframe0left leg 1 groupOctopus_Leftleg1.png", octopusLegDescList);

			var octopusSiphonDescList = new List<string> { "oct_siphon", "oct_siphonFact" };
			makeSequentialBinding ("" + GameBoardEvent.PIECE_COMPLETE + "octopusframe0siphon groupOctopus_Siphon.png", octopusSiphonDescList);

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "octopusframe0right leg 1 groupOctopus_Rightleg1.png", "oct_armBleed");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "octopusframe0right leg 4 groupOctopus_Rightleg4.png", "oct_armTear");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "octopusframe0final groupbluespottted-41.png", "bluerRingedOctopus");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "octopusframe0final groupsevenarm-42.png", "sevenArmOctopus");

			var coconutOctopusDescList = new List<string> { "coconutOctopus", "oct_finish" };
			makeSequentialBinding ("" + GameBoardEvent.GROUP_COMPLETE + "octopusframe0coconut octo group", coconutOctopusDescList);

			MakeBinding ("reefintro", "reefintro");

			MakeConditionalBinding ("" + GameBoardEvent.PIECE_DOWN + "reef", "babyclick");

			var random6List = new List<string> { "reefplace01", "reefplace02", "reefplace03", "reefplace04" };

			MakeConditionalBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reef", random6List, true);

			MakeConditionalBinding ("" + GameBoardEvent.PIECE_UP + "reef", "genericrelease");

			MakeBinding ("" + GameBoardEvent.GROUP_COMPLETE + "reefframe0plankton group", "genericpositive");

			MakeBinding ("" + GameBoardEvent.GROUP_COMPLETE + "reefframe0plankton group", "planktonid");

			MakeBinding ("" + GameBoardEvent.GROUP_COMPLETE + "reefframe1coral group", "genericpositive");

			MakeBinding ("" + GameBoardEvent.GROUP_COMPLETE + "reefframe1coral group", "coralreefdesc");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe0reef1lionfish", "lionfishid");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe0reef1yellowwhite butterfly", "butterflyfishid");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef 1 groupbutterfly blue black", "butterflyfishid");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe0reef1blackwhite angel", "angelfishid");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef 1 groupclownfish", "clownfishid");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe2last groupspinner", "spinnershortid");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe2last groupspinner baby 2", "spinnerbabyid");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe2last groupspotted eagle ray", "spottedrayid");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe0reef 1 groupcrab", "crab");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef 1 grouppuffer_fish", "pufferfish");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef 1 groupparrotfish", "parrotfishid");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef 1 groupseahorse", "seahorse");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef 1 groupseahorse", "seahorse_fx");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef 1 groupeel", "morayeel");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef 1 groupeel", "eel_bite");

			MakeBinding ("" + GameBoardEvent.GROUP_COMPLETE + "reefframe3octopus group", "octopusid");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe0reef1orange fcoral", "fancoral");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef 1 groupbrain coral 7", "braincoral");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe0reef1new tube coral", "tubecoral");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe0reef 1 groupstarfish 1", "seastar");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe0reef 1 groupstarfish 1", "seastar_fx");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef 1 groupclam", "reef_clam");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef 1 groupclam", "clamopen");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef 1 groupseaweed", "reef_seagrass");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef group firsttall grass 1", "reef_seagrass");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef 1 groupurchin 2", "urchin");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef 1 groupurchin2", "urchin");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe0reef 1 groupanemone3", "seaanemone");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe0reef 1 groupanemone4", "seaanemone");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef 1 groupanemone4", "seaanemone");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef 1 groupclump coralleft", "coralreef");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef 1 groupdisk coral1", "coralanimal");

			MakeBinding ("" + GameBoardEvent.PIECE_COMPLETE + "reefframe1reef 1 groupsea turtle", "reef_turtle");

			var reefEndingList = new List<string> { "braincoral", "coraloutro" };

			// Group completion plays "braincoral" and, once that finishes, "coraloutro", unless a
			// newer sequence or exact hit has raised activePlaylistID in between.
			makeSequentialBinding ("" + GameBoardEvent.GROUP_COMPLETE + "reefframe1reef 1 group", reefEndingList);

		} // End Binding Function


		/// <summary>
		/// Kills the "highlife" loop before routing the event to PatchbayMan, so sounds bound to
		/// this event are dispatched after the kill request.
		/// </summary>
		public void PayoutInit (IEvent evt)
		{
			var data = new SoundLoopData ("highlife", EmptyCallback, 0.1f);

			GameScene.MAIN.contextDispatcher.Dispatch (SoundLoopEvent.KILL, data);

			PatchbayMan (evt);
            
            
            
        }

		/// <summary>
		/// Reverse order to PayoutInit: bound sounds are dispatched first, then the loop is
		/// restarted if music is enabled.
		/// </summary>
		public void PayoutStart (IEvent evt)
		{
			GameBoardEventData data = (GameBoardEventData)evt.data;

			PatchbayMan (evt);

			Debug.LogError ("<Warning> Playing puzzle background music");

			// PlayerPrefs must already hold "True" or "False" (any case) under PlayMusicKey,
			// because Boolean.Parse throws FormatException on any other string.
			if (Boolean.Parse (PlayerPrefs.GetString (IntroUIController.PlayMusicKey)))
			{
				var loopData = new SoundLoopData ("highlife", EmptyCallback, 0.1f);

				GameScene.MAIN.contextDispatcher.Dispatch (SoundLoopEvent.PLAY, loopData);
			}

		}

		/// <summary>
		/// Runs on every PUZZLE_START. The kill request is sent before the dumbo check, so the
		/// dumbo puzzle starts with the loop stopped and no new PLAY request is issued.
		/// </summary>
		public void HandleLoops (IEvent evt)
		{
			var data = new SoundLoopData ("highlife", EmptyCallback, 0.1f);

			GameScene.MAIN.contextDispatcher.Dispatch (SoundLoopEvent.KILL, data);

			GameBoardEventData gameData = (GameBoardEventData)evt.data;

			if (gameData.puzzleId == "dumbo")
			{
				return;
			}

			// Same preference check and parsing rule as PayoutStart.
			if (Boolean.Parse (PlayerPrefs.GetString (IntroUIController.PlayMusicKey)))
			{
				var loopData = new SoundLoopData ("highlife", EmptyCallback, 0.1f);

				GameScene.MAIN.contextDispatcher.Dispatch (SoundLoopEvent.PLAY, loopData);
			}
		}


		/// <summary>
		/// Builds the lookup key by joining the event type with the puzzle, frame, group and piece
		/// ids. Null ids become empty strings, and no separator goes between parts, so different id
		/// splits can produce the same key. Every key is logged as it is built.
		/// </summary>
		public string Stringify (IEvent evt)
		{
			GameBoardEventData data = (GameBoardEventData)evt.data;

			string puzzleId = data.puzzleId == null ? "" : data.puzzleId.ToString ();

			string frameId = data.frameId == null ? "" : data.frameId.ToString ();

			string groupId = data.groupId == null ? "" : data.groupId.ToString ();

			string pieceId = data.pieceId == null ? "" : data.pieceId.ToString ();

			string result = evt.type + puzzleId + frameId + groupId + pieceId;

			Debug.Log (result);

			return result;
		}


		/// <summary>
		/// Central router for board events. The steps run in this order: the ignoreSound check, the
		/// exact lookup, the conditional fallback, immediate playback of the collected names, then
		/// the separate sequential lookup. A sequence for the key starts even when neither
		/// immediate table matched.
		/// </summary>
		public void PatchbayMan (IEvent e)
		{
			GameBoardEventData data = (GameBoardEventData)e.data;

			// Events flagged ignoreSound produce no immediate sounds and no sequence, and leave
			// activePlaylistID unchanged.
			if (data.ignoreSound)
			{
				return;
			}

			string currentEvent = Stringify (e);

			List<string> soundsToPlay = new List<string> ();

			if (_bindings.ContainsKey (currentEvent))
			{
				soundsToPlay = HandleResponse (_bindings [currentEvent]);

				// Only exact hits advance the token here. Conditional hits do not, so a generic
				// placement sound leaves a running sequence alone.
				activePlaylistID ++;

			}
			else
			{
				// Takes the first key, in Hashtable enumeration order, that occurs as a substring
				// of the event string. That order does not follow insertion order, so when two
				// conditional keys both match, the calls above do not decide which one wins.
				foreach (DictionaryEntry entry in _conditionalBindings)
				{
					string source = (string)entry.Key;

					if (currentEvent.Contains (source))
					{
						soundsToPlay = HandleResponse (entry.Value);

						break;
					}
				}
			}

			if (soundsToPlay.Count > 0)
			{
				for (int i = 0; i < soundsToPlay.Count; i++)
				{
					string assetName = soundsToPlay [i];

					// Null entries come from bindings made with a null destination and are skipped
					// without a request.
					if (assetName != null)
					{
						Debug.Log ("Play sound ID: " + assetName);

						// assetName is declared inside the loop body, so each callback captures
						// its own name. The callback removes one occurrence from playing when the
						// sound reports completion.
						SoundEventData dat = new SoundEventData (assetName, () =>
							{
								if (playing.Contains (assetName))
								{
									playing.Remove (assetName);
								}
							}, -1, "SoundFX");

						// Added before dispatch, so the entry already exists if the completion
						// callback runs during Dispatch itself.
						playing.Add (assetName);

						GameScene.MAIN.contextDispatcher.Dispatch (SoundEvent.PLAY, dat);
					}
				}
			}

			// Checked for every routed event, whatever the lookups above found.
			if (sequentialBindings.Contains (currentEvent))
			{
				List<string> sequence = HandleResponse (sequentialBindings [currentEvent]);

				Queue<string> playlist = new Queue<string> (sequence);

				// The pre-increment gives this sequence the newest token, above any earlier
				// sequence and above the exact-hit increment just made for the same event.
				DequeueAndPlay (playlist, ++activePlaylistID);
			}

		} // End PatchBayMan

		/// <summary>
		/// Plays one queued sound and starts the next from its completion callback, so steps never
		/// overlap. The same queue object is shared by every step through the closure. Playback
		/// stops when the queue is empty or activePlaylistID no longer equals this sequence's id.
		/// Because that check runs before each dequeue, a superseded sequence finishes its current
		/// sound but plays nothing more.
		/// </summary>
		private void DequeueAndPlay (Queue<string> queue, int playlistID)
		{
			if (queue.Count == 0)
			{
				return;
			}

			if (playlistID != activePlaylistID)
			{
				return;
			}

			string soundID = queue.Dequeue ();

			SoundEventData data = new SoundEventData (soundID, () => {

				if (playing.Contains (soundID)) {
					playing.Remove(soundID);
				}

				// The next step starts from this callback, only once the sound system reports the
				// end of soundID.
				DequeueAndPlay (queue, playlistID);

			}, -1, "SoundFX");

			playing.Add(soundID);

			GameScene.MAIN.contextDispatcher.Dispatch (SoundEvent.PLAY, data);
		}

		/// <summary>
		/// Turns a binding row into the names to play: a copy of "normal" plus one random pick from
		/// "random" when that list is not empty. Copying keeps the stored row unchanged, so
		/// repeated events do not grow it. For example, normal [] with random ["boatbox1",
		/// "boatbox2"] yields one of those two names. A null row yields null.
		/// </summary>
		List<string> HandleResponse (System.Object row)
		{
			if (row == null)
			{
				return null;
			}

			Hashtable response = (Hashtable)row;

			var normalList = (List<string>)response ["normal"];

			var normalList2 = new List<string> (normalList);

			if (response.Contains ("random"))
			{
				var randomList = (List<string>)response ["random"];

				if (randomList.Count > 0)
				{
					// Unity's integer Random.Range excludes its upper bound, so the index runs
					// from 0 to Count - 1.
					int rng = UnityEngine.Random.Range (0, randomList.Count);

					string item = randomList [rng];

					normalList2.Add (item);
				}

			}

			return normalList2;

		} // End HandleResponse





		/// ---------------- BINDERY SHENANIGANS ----------------------- ///


		public void makeSequentialBinding (string source, List<string> list)
		{
			// Only the first call per key is kept; later calls for the same key are ignored, not
			// merged. The list is stored by reference, and the empty random list means
			// HandleResponse returns the sequence in order with nothing added.
			if (!sequentialBindings.Contains (source))
			{
				Hashtable row = new Hashtable ();

				row.Add ("normal", list);

				row.Add ("random", new List<string> ());

				row.Add ("forceConditional", false);

				sequentialBindings.Add (source, row);
			}
		}


		public void makeBindingDelayedUntilSilence (string source, List<string> list, bool sequential = true)
		{
			// Builds the same row shape in delayedBindings, and only the first call per key is
			// kept. With sequential true, the list becomes the normal part, every name kept in
			// order. With false it becomes the random pool, so HandleResponse would draw a single
			// name from it.
			if (!delayedBindings.Contains (source))
			{
				Hashtable row = new Hashtable ();

				if (sequential)
				{
					row.Add ("normal", list);

					row.Add ("random", new List<string> ());

					row.Add ("forceConditional", false);
				}
				else
				{
					row.Add ("normal", new List<string> ());

					row.Add ("random", list);

					row.Add ("forceConditional", false);
				}

				delayedBindings.Add (source, row);
			}
		}

		/// <summary>
		/// Stores the type with a new List copied from the params array by ToList, so later changes
		/// to the array do not reach the table.
		/// </summary>
		private Hashtable makePlaylist(PlaylistType type, params string[] sounds) {

			Hashtable playlist = new Hashtable();

			playlist.Add("type", type);

			playlist.Add("sounds", sounds.ToList());

			return playlist;
		}


		/// <summary>
		/// A new key gets a fresh row, and an existing key is merged into its row. Non-random
		/// destinations are cast to string and appended to normal, so two calls for one key play
		/// both sounds. Random destinations must be List&lt;string&gt;; on merge they are placed
		/// ahead of the existing pool in a new list. forceConditional is overwritten by the latest
		/// call for the key.
		/// </summary>
		public void MakeBinding (string source, System.Object destination, bool isRandom = false, bool forceConditional = false)
		{
			if (!_bindings.Contains (source))
			{
				Hashtable bindHolder = new Hashtable ();

				if (isRandom)
				{
					bindHolder.Add ("random", destination);

					bindHolder.Add ("normal", new List<string> ());

					bindHolder.Add ("forceConditional", forceConditional);
				}
				else
				{
					// Casting null to string succeeds, which gives a list holding one null entry
					// that PatchbayMan later skips.
					bindHolder.Add ("normal", new List<string> { (string)destination });

					bindHolder.Add ("random", new List<string> ());

					bindHolder.Add ("forceConditional", forceConditional);
				}

				_bindings.Add (source, bindHolder);
			}
			else
			{

				if (isRandom)
				{
					Hashtable row = (Hashtable)_bindings [source];

					var currentList = (List<string>)row ["random"];

					var newList = (List<string>)destination;

					// Concat builds a new list instead of editing the old one, so a pool list
					// shared with other keys stays as it was.
					currentList = newList.Concat (currentList).ToList ();

					row ["random"] = currentList;

					row ["forceConditional"] = forceConditional;

					_bindings [source] = row;
				}
				else
				{

					Hashtable row = (Hashtable)_bindings [source];

					var currentList = (List<string>)row ["normal"];

					currentList.Add ((string)destination);

					row ["forceConditional"] = forceConditional;

					_bindings [source] = row;
				}
			}
		}



		/// ---------------- BINDERY SHENANIGANS ----------------------- ///


		public void MakeConditionalBinding (string source, System.Object destination, bool isRandom = false)
		{
			// Same merge rules as MakeBinding, but for substring-matched rows and without
			// forceConditional. On a new non-random key, "destination as string" turns null or a
			// non-string value into a single null entry.
			if (!_conditionalBindings.Contains (source))
			{
				Hashtable bindHolder = new Hashtable ();

				if (isRandom)
				{
					bindHolder.Add ("random", destination);

					bindHolder.Add ("normal", new List<string> ());
				}
				else
				{
					bindHolder.Add ("normal", new List<string> { destination as string });

					bindHolder.Add ("random", new List<string> ());
				}

				_conditionalBindings.Add (source, bindHolder);
			}
			else {
				
				if (isRandom)
				{
					Hashtable row = (Hashtable)_conditionalBindings [source];

					var currentList = (List<string>)row ["random"];

					var newList = (List<string>)destination;

					currentList = newList.Concat (currentList).ToList ();

					row ["random"] = currentList;

					_conditionalBindings [source] = row;
				}
				else
				{
					Hashtable row = (Hashtable)_conditionalBindings [source];

					var currentList = (List<string>)row ["normal"];

					currentList.Add ((string)destination);

					_conditionalBindings [source] = row;
				}

			}
		}


		/// <summary>
		/// No-op callback for requests that need no completion handling.
		/// </summary>
		public void EmptyCallback ()
		{  
			
		}

		public override void OnRemove ()
		{
			
		}
	}


}
