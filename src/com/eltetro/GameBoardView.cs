using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using Assets.scripts;
using System.Collections;
using System.Collections.Generic;

namespace com.eltetro {
	/// <summary>
	/// Board view whose own dispatcher carries the GameBoardEvent notifications (start, piece
	/// down/up/return/complete, group, frame, puzzle, payout), while sound, voice-over and menu
	/// events go through GameScene.MAIN.contextDispatcher or the dispatcher passed to ReturnToMenu.
	/// </summary>
	public class GameBoardView : EventView {
		/// <summary>
		/// Resources path of the sprite collection from which DoIntro takes a sprite named after
		/// the puzzle ID when the puzzle has no intro prefab.
		/// </summary>
		const string ResultsPath = "puzzles/results/ResultsSpriteCollection";
		/// <summary>
		/// These names are compared with puzzle.ID to pick per-puzzle intro placement, camera zoom
		/// overrides and removable-piece offsets; any other ID gets the defaults.
		/// </summary>
		private string PuzzleName_Reef = "reef";
		private string PuzzleName_Orca = "orca";
		private string PuzzleName_Boat = "boat";
		private string PuzzleName_Octopus = "octopus";
		private string PuzzleName_Herring = "herring";
		private string PuzzleName_Submarine = "submarine";

		/// <summary>
		/// Null until the first InitPuzzle, which lets SetPuzzle tell a first load from a reload.
		/// Its cursor (CurrentFrameIndex, CurrentPiece, CurrentFrame) moves only through
		/// puzzle.NextPiece, and almost every method reads it.
		/// </summary>
		private PuzzleVO puzzle;
		
		private Camera boardMainCamera;
		private Camera boardUiBgCamera;
		private Camera boardMainBgCamera;
		private Camera boardFGCamera;	
		/// <summary>
		/// pieceBg0 anchors piece spawning: OnCreateFrameComplete maps its screen position into the
		/// world to get defaultPiecePos, and GetScaleForPiece shrinks pieces to fit its bounds.
		/// pieceBg1 and pieceBg2 are only ever hidden here.
		/// </summary>
		private GameObject pieceBg0;	
		private GameObject pieceBg1;
		private GameObject pieceBg2;
		private GameObject continueButton;
		
		/// <summary>
		/// Holds every piece created in the current frame; CreateFrame and Clear empty it, but the
		/// placed GameObjects stay in the scene under their frame container.
		/// </summary>
		private List<GameObject> pieces;
		/// <summary>
		/// The piece being dragged, or the direct-to-board piece being completed.
		/// DestroyCurrentPiece sets it to null without destroying the object, so null means
		/// "between pieces".
		/// </summary>
		private GameObject currentPiece;
		/// <summary>
		/// Slots of the current frame in creation order. SyncSlots appends new slots and drops
		/// unreferenced ones, and CreatePiece pairs a new piece with index 0, so the oldest
		/// remaining slot is expected to be that piece's slot.
		/// </summary>
		private List<GameObject> currentSlots;
		private PuzzlePieceVO nextPieceData;
		/// <summary>
		/// World position where off-board pieces spawn and where a wrong drop sends them back; it
		/// is recomputed for each frame in OnCreateFrameComplete.
		/// </summary>
		private Vector3 defaultPiecePos;
		/// <summary>
		/// Set by OnSlotEnter only when the touching slot's ID equals the piece's ID and cleared by
		/// any OnSlotExit; OnPieceRelease treats a non-null value as a correct drop.
		/// </summary>
		private GameObject currentTouchingSlot;
		/// <summary>
		/// True only inside ForceNextPiece. Tweens are then replaced by direct assignments, the
		/// hint coroutine is not started and group feedback runs at once, so SetState can replay
		/// placements without animation.
		/// </summary>
		private bool skipTweens;
		
		/// <summary>
		/// The group collection is loaded once per puzzle in InitPuzzle, the piece collection once
		/// per frame in CreateFrame; GetAssetImage uses the group one for PuzzleGroupVO assets and
		/// the piece one for everything else.
		/// </summary>
		private tk2dSpriteCollectionData groupSpriteCollection;
		private tk2dSpriteCollectionData pieceSpriteCollection;

		/// <summary>
		/// Counts wrong drops of the current piece and is reset in CreatePiece; reaching hintFails
		/// (2) turns on the partner slot's hint. hintTimeout is the 10 s wait in showHint before
		/// the same hint appears without any drop.
		/// </summary>
		private float failCounter;
		private const float hintTimeout = 10.0f;
		private const float hintFails = 2.0f;

		private const int DEFAULT_FX = 30;
		/// <summary>
		/// Depth bands for layering: foregrounds start at 50, pieces at 300, slots at 600,
		/// backgrounds at 700. Each created object takes the current counter value and then
		/// decrements it, so the first slot gets z 600 and the next 599. Clear restores all four
		/// counters.
		/// </summary>
		private const int DEFAULT_FOREGROUND_Z = 50;
		private const int DEFAULT_PIECE_Z = 300;
		private int currentForegroundZ = DEFAULT_FOREGROUND_Z;
		private int currentPieceZ = DEFAULT_PIECE_Z;
		private const int DEFAULT_SLOT_Z = 600;
		private int currentSlotZ = DEFAULT_SLOT_Z;
		private const int DEFAULT_BACKGROUND_Z = 700;
		private int currentBackgroundZ = DEFAULT_BACKGROUND_Z;

		/// <summary>
		/// Found by name in init and repositioned and started by DoPuzzleFeedback as the
		/// puzzle-complete particle effect.
		/// </summary>
		private GameObject particleOne;
		private GameObject twirly;
		private GameObject spirals;

		/// <summary>
		/// True while a piece flagged Pause is waiting for the continue button or UNPAUSE_PUZZLE;
		/// NextPiece uses it so the second call for the same piece passes through instead of
		/// pausing again.
		/// </summary>
		private bool paused;

		private float originalCamSize;

		/// <summary>
		/// Pieces flagged Removeable, recorded by PieceOnBoard with their event data and placement
		/// position. MoveRemovablePieces slides them off at puzzle end and back to these stored
		/// positions when returning to the menu. Add throws on a duplicate key, so each piece may
		/// be recorded only once.
		/// </summary>
		private readonly Dictionary<GameObject, GameBoardEventData> _removables = new Dictionary<GameObject, GameBoardEventData>();
		private readonly Dictionary<GameObject, Vector3> _removablePositions = new Dictionary<GameObject, Vector3>();

		/// <summary>
		/// Set when MoveRemovablePieces(true) runs; MoveRemovablePieces(false) moves pieces back
		/// only if this is set, otherwise it just invokes its callback.
		/// </summary>
		private bool _partsRemoved;

		/// <summary>
		/// True when a scene named puzzle ID + "Preload" exists and was loaded additively;
		/// GetAssetPrefab then first reuses scene objects tagged PreloadItem before loading from
		/// Resources.
		/// </summary>
		private bool _preloadedPiecesAndGroups;
		/// <summary>
		/// Resources paths are built as "puzzles/" + puzzle ID + "/" + one of these folders + asset
		/// ID, for example "puzzles/orca/pieces/" followed by the piece ID.
		/// </summary>
		private const string RESOURCES_PUZZLES_PATH = "puzzles/";
		private const string RESOURCES_BACKGROUNDS_DIR = "backgrounds/";
		private const string RESOURCES_FOREGROUNDS_DIR = "foregrounds/";
		private const string RESOURCES_GROUPS_DIR = "groups/";
		private const string RESOURCES_PIECES_DIR = "pieces/";
		private const string RESOURCES_RESULTS_DIR = "results/";

		/// <summary>
		/// Must run before SetPuzzle: it caches the board cameras, looks up child objects by their
		/// anchorTR paths (a missing path throws on .gameObject), hides the extra piece backgrounds
		/// and the continue button, and creates the piece and slot lists.
		/// </summary>
		internal void init() {
			this.boardMainCamera = GameBoardCamera.main;
			this.boardUiBgCamera = GameBoardCamera.uiBg;
			this.boardMainBgCamera = GameBoardCamera.mainBg;
			this.boardFGCamera = GameBoardCamera.uiFgCamera;
			originalCamSize = this.boardMainCamera.orthographicSize;
			
			pieceBg0 = boardUiBgCamera.transform.Find( "anchorTR/pieceBg0" ).gameObject;

			pieceBg1 = boardUiBgCamera.transform.Find( "anchorTR/pieceBg1" ).gameObject;
			pieceBg1.SetActive( false );
			
			pieceBg2 = boardUiBgCamera.transform.Find( "anchorTR/pieceBg2" ).gameObject;
			pieceBg2.SetActive( false );
			
			continueButton = boardFGCamera.transform.Find( "anchorTR/continuebutton" ).gameObject;
			continueButton.SetActive(false);
			setupContinueButton();
			
			this.pieces = new List<GameObject>();
			this.currentSlots = new List<GameObject>();

			// GetComponentInChildren<Transform>() returns the particle object's own Transform, so
			// the loop visits only its direct children, not deeper descendants.
			particleOne = GameObject.Find( "feedback01" );

			//Particles are on the FG camera - bug if they are not set to layer UICam
			foreach ( Transform child in particleOne.GetComponentInChildren<Transform>() ){
				child.gameObject.layer = LayerMask.NameToLayer( "board.uiFg" );	
			}		
		}

		/// <summary>
		/// Adds the InputDetectable whose dispatcher later delivers CLICK events to
		/// ContinueClicked; the button stays hidden until EnableContinue or HijackContinueButton
		/// shows it.
		/// </summary>
		internal void setupContinueButton() {
			continueButton.AddComponent<InputDetectable>();
			
			continueButton.SetActive(false);
			BasicButton button = continueButton.GetComponent<BasicButton>();
			button.markInitSize();
		}
		
		/// <summary>
		/// Shows the button for the normal pause flow. Removing the listener before adding it keeps
		/// repeated calls from stacking ContinueClicked registrations.
		/// </summary>
		internal void EnableContinue() {
			Debug.LogWarning( "# EnableContinue!" );
			InputDetectable detectable = continueButton.GetComponent<InputDetectable>();
			detectable.dispatcher.RemoveListener( InputEvent.CLICK, ContinueClicked );
			detectable.dispatcher.AddListener( InputEvent.CLICK, ContinueClicked );			
			continueButton.SetActive( true );
			
			HighlightContinueButton();
		}
		
		private System.Action alternateContinueButtonAction;
		/// <summary>
		/// Same as EnableContinue, but stores an action that ContinueClicked runs once in place of
		/// the normal continue behaviour; DoIntro uses this so a press ends the intro.
		/// </summary>
		internal void HijackContinueButton( System.Action action ) {
			Debug.LogWarning( "# EnableContinue!" );
			
			alternateContinueButtonAction = action;
			InputDetectable detectable = continueButton.GetComponent<InputDetectable>();
			detectable.dispatcher.RemoveListener( InputEvent.CLICK, ContinueClicked );
			detectable.dispatcher.AddListener( InputEvent.CLICK, ContinueClicked );
			continueButton.SetActive( true );
			
			HighlightContinueButton();			
		}
		
		/// <summary>
		/// Kills the looping highlight tween before hiding the button and unregisters the click
		/// handler, so a hidden button cannot advance the board.
		/// </summary>
		internal void DisableContinue() {			
			Go.killAllTweensWithTarget( continueButton.transform );
			continueButton.SetActive( false );
			InputDetectable detectable = continueButton.GetComponent<InputDetectable>();
			detectable.dispatcher.RemoveListener( InputEvent.CLICK, ContinueClicked );			
		}
		
		/// <summary>
		/// Picks the punch scale: 1.4 when the aspect is within 0.1 of 3:2, 4:3 or 16:9, otherwise
		/// 2. For example 1024x768 gives 1.333, within 0.1 of 4:3, so 1.4. The tween loops forever
		/// (-1 iterations) until DisableContinue kills it.
		/// </summary>
		private void HighlightContinueButton() {
			float scale = 2f;
			float aspect = (float)Screen.width / Screen.height;
			if( Mathf.Abs( aspect - 1.5f ) < 0.1f ) { 
				scale = 1.4f;
			} else if( Mathf.Abs( aspect - 1.3333334f ) < 0.1f ) {
				scale = 1.4f;
			} else if( Mathf.Abs( aspect - 1.7777778f ) < 0.1f ) {
				scale = 1.4f;
			}

			Go.to( continueButton.transform, 1.7f, new GoTweenConfig().setEaseType( GoEaseType.Punch ).scale( scale, true ).setDelay( 0.3f ).setIterations( -1, GoLoopType.RestartFromBeginning ) );
		}

		/// <summary>
		/// With a stored action, the action runs, the button is disabled and the action cleared, so
		/// it fires once. Otherwise pieceBg0 comes back and, if paused, the pause ends with
		/// DidContinuePuzzle. paused is still true when NextPiece runs, which makes it skip the
		/// pause branch for the same piece and advance.
		/// </summary>
		internal void ContinueClicked( IEvent evt ) {
			if( alternateContinueButtonAction != null ) {
				alternateContinueButtonAction();
				DisableContinue();
				alternateContinueButtonAction = null;
			} else {
				pieceBg0.SetActive( true );
				
				if( paused ) {
					DisableContinue();
					GameScene.MAIN.contextDispatcher.Dispatch("DidContinuePuzzle");
				}
				
				NextPiece();
			}
		}
		
		/// <summary>
		/// Returns the view to an empty state between puzzles and needs a puzzle already set, since
		/// it calls puzzle.Reset. Every child of this transform (frame containers, backgrounds,
		/// foregrounds) is destroyed, and the sprite collections are dropped before
		/// Resources.UnloadUnusedAssets so they can be freed.
		/// </summary>
		internal void Clear() {
			Debug.Log(" # GameBoardView.Clear()");
			pieceBg0.SetActive(true);
			pieceBg1.SetActive( false );
			pieceBg2.SetActive( false );			
			DisableContinue();
			paused = false;
			
			failCounter = 0.0f;
			currentForegroundZ = DEFAULT_FOREGROUND_Z;
			currentPieceZ = DEFAULT_PIECE_Z;
			currentSlotZ = DEFAULT_SLOT_Z;
			currentBackgroundZ = DEFAULT_BACKGROUND_Z;
			puzzle.Reset();
			
			pieces.Clear();
			currentSlots.Clear();
			currentPiece = null;
			currentTouchingSlot = null;			
			skipTweens = false;
			
			groupSpriteCollection = null;
			pieceSpriteCollection = null;
			_removables.Clear();
			_removablePositions.Clear();
			Destroy(_result);
			_resultSprite = null;

			foreach( Transform child in this.transform ) {
				Destroy( child.gameObject );
			}
			
			Resources.UnloadUnusedAssets();
		}
		
		/// <summary>
		/// On a reload Clear runs first and InitPuzzle is deferred one frame, because Unity's
		/// Destroy is deferred and the new frame containers are looked up by the same names with
		/// transform.Find.
		/// </summary>
		internal void SetPuzzle( PuzzleVO puzzle ) {
			Debug.Log("# GameBoardView.SetPuzzle: " + puzzle);
			if( this.puzzle != null ) {
				Clear();
				StartCoroutine(DelayInitPuzzle( puzzle ));	
			} else {
				InitPuzzle( puzzle );
			}
		}
		
		/// <summary>
		/// WaitForEndOfFrame comes after the current frame's deferred destroys, so the old children
		/// are gone before InitPuzzle builds new ones.
		/// </summary>
		internal IEnumerator DelayInitPuzzle( PuzzleVO puzzle ) {
			yield return new WaitForEndOfFrame();
			InitPuzzle( puzzle );
		}
		
		/// <summary>
		/// Order matters: the puzzle and group collection are set before the first piece is built,
		/// the board is built (NextPiece or SetState) before DoIntro hides the current piece and
		/// slots, and PUZZLE_START is dispatched before the intro starts.
		/// </summary>
		internal void InitPuzzle( PuzzleVO puzzle ) {
			// one time events
			Analytics.LogEvent("Entered Puzzle "+puzzle.ID);
			
			Debug.Log("# GameBoardView.InitPuzzle: " + puzzle);
			this.puzzle = puzzle;
			
			if( this.puzzle == null ) { Debug.LogError( "### BUG! Why should InitPuzzle be called with an empty puzzle?" ); return; }		
						
			string pieceCollectionPath = RESOURCES_PUZZLES_PATH + puzzle.ID + "/";
			// The group collection is named puzzle ID + "_" + resolution id + "_groups" inside
			// "puzzles/<ID>/"; if it is missing, Resources.Load returns null and group sprites
			// cannot be built.
			string spriteName = puzzle.ID + "_" + puzzle.Resolution.id + "_groups";
			Debug.Log("collection spriteName: "+spriteName);
			groupSpriteCollection = Resources.Load( pieceCollectionPath + spriteName, typeof(tk2dSpriteCollectionData) ) as tk2dSpriteCollectionData;
			
			// A saved frame or piece index above zero resumes the puzzle there by force-placing
			// everything before it; both at zero starts with the first piece.
			if( GameProperties.defaultPuzzleFrameIndex > 0 || GameProperties.defaultPuzzlePieceIndex > 0 ) {
				Debug.Log("# InitPuzzle() -> SetState");
				SetState( GameProperties.defaultPuzzleFrameIndex, GameProperties.defaultPuzzlePieceIndex );
			} else {
				Debug.Log("# InitPuzzle() -> NextPiece");
				NextPiece();
			}

			// check if there is a preload scene for this puzzle
			if(Scene.allScenes.Exists(aScene => aScene.id == puzzle.ID + "Preload")) {
				// preload scene additive
				Application.LoadLevelAdditiveAsync(puzzle.ID + "Preload");
				// The flag is set as soon as the asynchronous load is requested, so GetAssetPrefab
				// may search before the preload scene's objects exist and then fall back to
				// Resources.
				_preloadedPiecesAndGroups = true;
			} else {
				_preloadedPiecesAndGroups = false;
			}
			Debug.Log("# _preloadPiecesAndGroups = "+_preloadedPiecesAndGroups);
			
			GameBoardEventData data = new GameBoardEventData(){
				puzzleId = puzzle.ID
			};
			
			dispatcher.Dispatch( GameBoardEvent.PUZZLE_START, data );
			
			// DoIntro dereferences currentPiece, so it relies on the calls above having created
			// the first piece.
			DoIntro();
			
			if( puzzle.PuzzleFinished() ) { Debug.LogError("### BUG! Why should a puzzle be already finished when InitPuzzle is called?"); CompletePuzzle( false ); }
		}
		
		/// <summary>
		/// Shows the puzzle's result art over the board while the intro voice plays. An "intro"
		/// prefab from the puzzle's results folder is used if present, otherwise a tk2d sprite
		/// named after the puzzle ID; per-puzzle branches then set its position and scale. The
		/// board pieces are hidden until a shared callback restores them.
		/// </summary>
		private void DoIntro() {
            var intro_PrefabPath = RESOURCES_PUZZLES_PATH + puzzle.ID + "/results/" + "intro";
            var spriteSheet = Resources.Load(ResultsPath, typeof (tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
			
			_result = new GameObject("result");

			var introPrefab = Resources.Load(intro_PrefabPath);	
			var intro = null as GameObject;
			if(introPrefab != null) {
				intro = Object.Instantiate(introPrefab) as GameObject;
				intro.transform.parent = _result.transform;
				intro.transform.localPosition = Vector3.zero;
			
			} else {
				_resultSprite = _result.AddComponent<tk2dSprite>();
				_resultSprite.SetSprite(spriteSheet, puzzle.ID);
            }

            // boatBack is only found for the boat puzzle; it is hidden during the intro and
            // re-shown by the callback.
            GameObject boatBack = null;
            if (puzzle.ID == PuzzleName_Submarine)
            {
				if(_resultSprite != null) {
					_resultSprite.scale = new Vector3(20f, 20f, 1f);
					_result.transform.position = new Vector3(1033f, -734, 0f);
				} else {
					_result.transform.position = new Vector3(817.2f, -874.4f, 377f);
				}

            }
            else if (puzzle.ID == PuzzleName_Boat)
            {
                _result.transform.position = new Vector3(480f, -1260f, 0f);
                _result.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                boatBack = GameObject.Find("BoatBack");
				boatBack.SetActive(false);
            }
            else if (puzzle.ID == PuzzleName_Octopus)
            {
				if(_resultSprite != null) {
					_resultSprite.scale = new Vector3(0.72f, 0.72f, 1f);
					_result.transform.position = new Vector3(37, -27f, 0f);
				} else {
					_result.transform.position = new Vector3(263.2f, -184.5f, 0f);
				}
            }
			else if (puzzle.ID == PuzzleName_Orca)
            {
				if(_resultSprite != null) {
					_resultSprite.scale = new Vector3(1.4f, 1.4f, 1f);
					_result.transform.position = new Vector3(223f, -1427f, 0f);
				} else {
					_result.transform.position = new Vector3(1624f, -1272f, 0f);
				}
            }
            else if (puzzle.ID == PuzzleName_Reef)
            {
				if(_resultSprite != null) {
					_resultSprite.scale = new Vector3(1.4f, 1.4f, 1f);
					_result.transform.position = new Vector3(223f, -1427f, 0f);
				} else {
					_result.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
					_result.transform.position = new Vector3(3161f, -2611f, 0f);
				}
            }
            else if (puzzle.ID == PuzzleName_Herring)
            {
				if(_resultSprite != null) {
					_resultSprite.scale = new Vector3(1.4f, 1.4f, 1f);
					_result.transform.position = new Vector3(223f, -1427f, 0f);
				} else {
					_result.transform.position = new Vector3(225, -1412f, 0f);
				}
            }

            // Hides the spawn background, the current piece and all current slots while the intro
            // art is shown; the callback re-enables each of them.
            pieceBg0.gameObject.SetActive(false);
            currentPiece.gameObject.SetActive(false);
            foreach (var slot in currentSlots)
            {
                slot.gameObject.SetActive(false);
            }

			// The callback can be triggered both by the intro sound ending and by the continue
			// button; callbackCalled makes the second trigger a no-op. After Clear destroys
			// _result, Unity's == null is true, so a late sound callback does nothing either.
			bool callbackCalled = false;
            System.Action callback = () => {
				if( _result == null ) {return;}
				if( callbackCalled ) {return;}
				callbackCalled = true;
				alternateContinueButtonAction = null;
				GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.STOP_VOICE_OVERS);
                if (boatBack != null)
                {
                    boatBack.SetActive(true);    
                }
				
				_result.SetActive(false);
                pieceBg0.gameObject.SetActive(true);
                currentPiece.gameObject.SetActive(true);
                foreach (var slot in currentSlots)
                {
                    slot.gameObject.SetActive(true);
                }
                DisableContinue();
                // Leaves the continue button at 0.8 scale after the intro so later pauses start
                // from that size.
                continueButton.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            };

			// _ceaseAllActivities is set by ReturnToMenu; here it only produces an error log, and
			// the sound still plays.
			if( _ceaseAllActivities ) {Debug.LogError("<Error> Played sound after puzzle ended. 'DoIntro'");}

            // The intro clip name is the puzzle ID + "intro", and the same callback is passed so
            // the board returns when the clip finishes.
            var introSound = new SoundEventData(puzzle.ID + "intro", callback, 1f);
			GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, introSound);
			
			HijackContinueButton( callback );
		}

		/// <summary>
		/// The central step between pieces. A Pause piece first shows the continue button and
		/// waits; otherwise the finished piece is made inert, the cursor advances, and either a new
		/// frame is built (its camera move ends in OnCreateFrameComplete, which creates the piece
		/// from puzzle.CurrentPiece) or the returned piece is created directly.
		/// </summary>
		internal void NextPiece() {
			Debug.Log("# GameBoardView.NextPiece");
			
			// The pause check runs before the cursor moves, so the piece that carries Pause is the
			// one just placed (or the first one), and the puzzle halts after it until the continue
			// button or UNPAUSE_PUZZLE calls NextPiece again.
			if( puzzle.CurrentPiece != null && puzzle.CurrentPiece.Pause && !paused ) {
				dispatcher.AddListener( GameBoardEvent.UNPAUSE_PUZZLE, OnUnpausePuzzle );
				paused = true;
				EnableContinue();
				pieceBg0.SetActive(false);
				return;
			}
			
			paused = false;
			
			currentTouchingSlot = null;
			
			DestroyCurrentPiece();
			
			// Both flags are read before puzzle.NextPiece, because that call moves the cursor; a
			// frame index of -1 means no frame has been shown yet.
			bool initialFrame = ( puzzle.CurrentFrameIndex == -1 );
			bool lastPieceInFrame = ( puzzle.CurrentPiece != null && puzzle.CurrentPiece.LastInFrame );
			
			var pieceData = puzzle.NextPiece();
			
			Debug.Log("# pieceData = " + pieceData);
			Debug.Log("# initialFrame = " + initialFrame);
			Debug.Log("# lastPieceInFrame = " + lastPieceInFrame);
			// Backgrounds and foregrounds are built only for the very first frame; later frames
			// reuse them and only add their own piece and slot containers.
			if( initialFrame || lastPieceInFrame ) {
				CreateFrame();
				if( initialFrame ) {
					CreateBackgrounds();
					CreateForegrounds();
				}
			} else {
				// The piece is created from inside the Lockotron5000.WaitForRelease coroutine's
				// callback, so it appears when that coroutine invokes it rather than necessarily
				// during this call.
				StartCoroutine(Lockotron5000.WaitForRelease( () => {CreatePiece( pieceData );} ));
			}
		}

		/// <summary>
		/// Builds one piece under "&lt;frame&gt;Pieces", or under a "&lt;group&gt;Pieces" child
		/// made on demand. Direct-to-board pieces go straight to their board position and are
		/// completed at once; normal pieces are built as sprites at defaultPiecePos, made draggable
		/// and scaled to fit, then paired with their slot.
		/// </summary>
		private void CreatePiece( PuzzlePieceVO pieceData ) {
			//Abort, if pieceData is invalid
			if( pieceData == null ) { return; }
			
			PuzzleFrameVO frame = puzzle.CurrentFrame;
			string frameId = frame.ID;
			string groupId = frame.CurrentGroup == null ? null : frame.CurrentGroup.ID;
			
			GameObject pieceContainer = base.transform.Find( frameId + "Pieces" ).gameObject;
			if( groupId != null ) {
				Transform temp = pieceContainer.transform.Find( groupId + "Pieces" );
				GameObject groupPieces;
				if( temp == null ) {
					groupPieces = new GameObject( groupId + "Pieces" );
					groupPieces.transform.parent = pieceContainer.transform;
				} else {
					groupPieces = temp.gameObject;
				}
				pieceContainer = groupPieces;
			}			
			
			//Player may continue to poke around while the the next piece is created
			//This results in more than one created piece - thus need to check for existance of the next piece --> disable pieceOnBoard
			if( !pieceData.DirectToBoard ) { SyncSlots( puzzle.CurrentSlots ); }
			
			// A new piece starts with no wrong drops, so the hint threshold counts per piece.
			failCounter = 0f;
			
			GameObject piece = null;
						
			if( pieceData.DirectToBoard ) {
				piece = GetAsset( pieceData, pieceContainer, true );
				tk2dSprite temp = piece.GetComponent<tk2dSprite>();
				if( temp != null ) {					
					// Direct pieces start fully transparent with no glow; this only applies when
					// the asset is a tk2d sprite, as prefabs may have none.
					temp.color = new Color( 1f, 1f, 1f, 0f );
					temp.GetComponent<Renderer>().material.SetColor("_GlowColorMult", new Color( 1f, 1f, 1f, 0f ));
				}
			} else {
				piece = GetAssetImage( pieceData, pieceContainer, false );
			
				tk2dSprite sprite = piece.GetComponent<tk2dSprite>();
				sprite.color = new Color( 1f, 1f, 1f, 0f );
				sprite.GetComponent<Renderer>().material.SetColor("_GlowColorMult", new Color( 1f, 1f, 1f, 0f ));
			
				// The collider is grown so small pieces are easy to grab: each side is at least
				// 400, and on the three supported aspects it becomes a square of 1.1 times the
				// larger side. A 250x500 sprite gives 400 and 500, so a 550x550 collider; other
				// aspects keep the 400-minimum size only if the branches match, otherwise the
				// original bounds stay.
				BoxCollider bounds = piece.AddComponent<BoxCollider>();
				float xSize = Mathf.Max( 400, bounds.size.x );
				float ySize = Mathf.Max( 400, bounds.size.y );
				float maxSize = Mathf.Max( xSize, ySize );
				float aspect = (float)Screen.width / Screen.height;
				if( Mathf.Abs( aspect - 1.5f ) < 0.1f ) {
					bounds.size = new Vector3( maxSize * 1.1f, maxSize * 1.1f, -400 );
				} else if( Mathf.Abs( aspect - 1.3333334f ) < 0.1f ) {
					bounds.size = new Vector3( maxSize * 1.1f, maxSize * 1.1f, -400 );
				} else if( Mathf.Abs( aspect - 1.7777778f ) < 0.1f ) {
					bounds.size = new Vector3( maxSize * 1.1f, maxSize * 1.1f, -400 );
				}

				// For the piece named "rock midground" the collider's centre is pushed to z 300
				// while its size stays the same.
				if(piece.name == "rock midground")
				{
				    Vector3 a1 = bounds.center;
                    a1.z = 300;
				    bounds.center = a1;
				}
				
				Draggable drag = piece.AddComponent<Draggable>();
				drag.inputManager = GameBoardCamera.mainInputManager;
				drag.dispatcher.AddListener( InputEvent.DOWN, OnPieceDown);
				drag.dispatcher.AddListener( InputEvent.RELEASE, OnPieceRelease);
			
				// A kinematic Rigidbody lets the piece raise trigger events with the slots'
				// trigger colliders while Draggable moves it; gravity and physics-driven motion
				// are off, and z rotation and z position are frozen.
				Rigidbody rb = piece.AddComponent<Rigidbody>();
				rb.useGravity = false;
				rb.isKinematic = true;
				rb.constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionZ;
			
				piece.transform.localScale = GetScaleForPiece( piece );
				Debug.Log("new piece scale is: "+piece.transform.localScale);
			
				// The drop-in animation starts 100 units right and 100 down, rotated -40°, and
				// tweens to the spawn spot and upright over 0.2 s, then blinks. Go.defaultEaseType
				// is global, so it is set for these tweens and put back to Linear.
				if( skipTweens == false ) {
					//Drag&Drop Tween
					Vector3 targetPos = piece.transform.position;
					Vector3 startPos = new Vector3( targetPos.x + 100, targetPos.y - 100, targetPos.z );
					piece.transform.position = startPos;
					Go.defaultEaseType = GoEaseType.QuadOut;
					float dropTime = 0.2f;
                    Go.to( piece.transform, dropTime, new GoTweenConfig().position( targetPos ) );
					piece.transform.rotation = Quaternion.Euler( 0f, 0f, -40f );
					GoTweenConfig config = new GoTweenConfig();
					var property = new RotationTweenProperty( new Vector3( 0, 0, 0 ), false, false );
					config.addTweenProperty( property );
					GoTween tween = new GoTween( piece.transform, dropTime, config );
					tween.setOnCompleteHandler( (c) => {						
						NewPieceBlink();
						
						Go.removeTween( tween );
					} );					
					Go.addTween( tween );
					Go.defaultEaseType = GoEaseType.Linear;
				
					// The hint coroutine is started by name so StopCoroutine("showHint") can
					// cancel the previous piece's timer before restarting it.
					StopCoroutine( "showHint" );
					StartCoroutine ( "showHint" );
				}
			}
			
			PuzzlePieceView pieceView = piece.AddComponent<PuzzlePieceView>();
			pieceView.data = pieceData;
			// Stores the spawn scale; OnPieceRelease tweens the piece back to this scale after a
			// wrong drop.
			pieceView.SlotScale = piece.transform.localScale;
			
			// The paired slot's z is saved in storeZ and the slot is moved to just behind the
			// piece (piece z + 1); a correct drop later places the piece at the saved z.
			if( currentSlots.Count > 0 && currentSlots[0] != null ) {
				pieceView.partnerSlot = currentSlots[0];
				PuzzleSlotView currentTempSlot = currentSlots[0].GetComponent<PuzzleSlotView>();
				currentTempSlot.partnerPiece = pieceView;
				currentTempSlot.storeZ = currentSlots[0].transform.position.z;
				currentSlots[0].transform.position = new Vector3( currentSlots[0].transform.position.x, currentSlots[0].transform.position.y, piece.transform.position.z + 1f );
			}
			
			currentPiece = piece;
			pieces.Add( piece );
			
			// Only the matching slot's collider stays enabled for a dragged piece; direct pieces
			// skip dragging and complete immediately.
			if( pieceData.DirectToBoard ) {
				PieceOnBoardImmediate();
			} else {
				SetActiveSlotCollider( piece );
			}
		}
		
		/// <summary>
		/// Runs when the drop-in rotation tween finishes; it does nothing if the piece was already
		/// released or has no PuzzlePieceView.
		/// </summary>
		public void NewPieceBlink()
		{
			if (currentPiece != null) {
				var pView = currentPiece.GetComponent<PuzzlePieceView>();
				if (pView != null) {
					pView.DoBlink();	
				}
			}
		}

		/// <summary>
		/// Builds a slot only for the last entry of the list. Board data uses y growing downward,
		/// hence -Y, and slots take z from the slot counter. downScaleRatio is the frame width over
		/// the resolution's landscape width, matching the frame's scale.
		/// </summary>
		private GameObject CreateSlot( List<PuzzlePieceVO> slots ) {			
			if( slots == null || slots.Count == 0 ) { return null; }
			
			PuzzleFrameVO frame = puzzle.CurrentFrame;
			string frameId = frame.ID;
			
			GameObject slotContainer = base.transform.Find( frameId + "Slots" ).gameObject;
			
			float downScaleRatio = frame.Width / puzzle.Resolution.getWidth( Orientation.LANDSCAPE );
			
			PuzzlePieceVO pieceData = slots[slots.Count - 1];
			
			string slotId = pieceData.ID + "Slot";			
			GameObject slot = new GameObject();
			slot.name = slotId;
			tk2dSprite sprite = slot.AddComponent<tk2dSprite>();
			sprite.SetSprite( pieceSpriteCollection, pieceData.ID );
			sprite.color = puzzle.SlotColor;
			sprite.Build();
			sprite.GetComponent<Renderer>().material.SetColor("_GlowColorMult", new Color( 1f, 1f, 1f, 0f ));

			BoxCollider col = slot.AddComponent<BoxCollider>();
			// A slot's trigger collider raises OnSlotEnter and OnSlotExit via
			// CollisionTriggerable; the listeners are removed again in DestroySpecificSlot.
			col.size = new Vector3( col.size.x, col.size.y, -400 );//set z to arbitrary depth to avoid clipping during hittest
			col.isTrigger = true;
			
			PuzzleSlotView slotView = slot.AddComponent<PuzzleSlotView>();
			slotView.data = pieceData;
			
			CollisionTriggerable trigger = slot.AddComponent<CollisionTriggerable>();
			trigger.dispatcher.AddListener( CollisionEvent.TRIGGER_ENTER, OnSlotEnter );
			trigger.dispatcher.AddListener( CollisionEvent.TRIGGER_EXIT, OnSlotExit );
			
			slot.transform.parent = slotContainer.transform;
			slot.transform.position = new Vector3( pieceData.X, -pieceData.Y, currentSlotZ-- );
			slot.transform.localScale *= downScaleRatio;
			currentSlots.Add( slot );
			
			return slot;
		}
		
		/// <summary>
		/// Same construction as CreateSlot, but for every entry of the list, in order.
		/// </summary>
		private void CreateSlots( List<PuzzlePieceVO> slots ) {			
			if( slots == null || slots.Count == 0 ) { return; }
			
			PuzzleFrameVO frame = puzzle.CurrentFrame;
			string frameId = frame.ID;
			
			GameObject slotContainer = base.transform.Find( frameId + "Slots" ).gameObject;
			
			float downScaleRatio = frame.Width / puzzle.Resolution.getWidth( Orientation.LANDSCAPE );
						
			for( int i = 0; i < slots.Count; i++ ) {
				PuzzlePieceVO pieceData = slots[i];
				
				string slotId = pieceData.ID + "Slot";			
				GameObject slot = new GameObject();
				slot.name = slotId;
				tk2dSprite sprite = slot.AddComponent<tk2dSprite>();
				sprite.SetSprite( pieceSpriteCollection, pieceData.ID );
				sprite.color = puzzle.SlotColor;
				sprite.Build();
				sprite.GetComponent<Renderer>().material.SetColor("_GlowColorMult", new Color( 1f, 1f, 1f, 0f ));

				BoxCollider col = slot.AddComponent<BoxCollider>();
				col.size = new Vector3( col.size.x, col.size.y, -400 );//set z to arbitrary depth to avoid clipping during hittest
				col.isTrigger = true;
				
				PuzzleSlotView slotView = slot.AddComponent<PuzzleSlotView>();
				slotView.data = pieceData;
				
				CollisionTriggerable trigger = slot.AddComponent<CollisionTriggerable>();
				trigger.dispatcher.AddListener( CollisionEvent.TRIGGER_ENTER, OnSlotEnter );
				trigger.dispatcher.AddListener( CollisionEvent.TRIGGER_EXIT, OnSlotExit );
								
				slot.transform.parent = slotContainer.transform;
				slot.transform.position = new Vector3( pieceData.X, -pieceData.Y, currentSlotZ-- );
				slot.transform.localScale *= downScaleRatio;
				currentSlots.Add( slot );
			}		
		}
		
		/// <summary>
		/// Makes currentSlots match the given list, with a slot's identity being its name
		/// "&lt;pieceID&gt;Slot". Missing slots are appended, then slots not in the list are
		/// destroyed. For example slots a,b with list b,c become b,c with c appended last.
		/// </summary>
		private void SyncSlots( List<PuzzlePieceVO> slots ) {		
			if( slots == null || slots.Count == 0 ) { return; }
			
			PuzzleFrameVO frame = puzzle.CurrentFrame;
			string frameId = frame.ID;
			
			GameObject slotContainer = base.transform.Find( frameId + "Slots" ).gameObject;
			
			float downScaleRatio = frame.Width / puzzle.Resolution.getWidth( Orientation.LANDSCAPE );
						
			for( int i = 0; i < slots.Count; i++ ) {
				PuzzlePieceVO pieceData = slots[i];
				string slotId = pieceData.ID + "Slot";
				
				bool slotExists = false;
				foreach( GameObject slot in currentSlots ) {					
					if( slot.name == slotId ) { 
						slotExists = true;
						break;
					}
				}
				
				if( !slotExists ) {
					GameObject slot = new GameObject();
					slot.name = slotId;
					tk2dSprite sprite = slot.AddComponent<tk2dSprite>();
					sprite.SetSprite( pieceSpriteCollection, pieceData.ID );
					sprite.color = puzzle.SlotColor;
					sprite.Build();
					sprite.GetComponent<Renderer>().material.SetColor("_GlowColorMult", new Color( 1f, 1f, 1f, 0f ));
	
					BoxCollider col = slot.AddComponent<BoxCollider>();
					col.size = new Vector3( col.size.x, col.size.y, -400 );//set z to arbitrary depth to avoid clipping during hittest
					col.isTrigger = true;
					
					PuzzleSlotView slotView = slot.AddComponent<PuzzleSlotView>();
					slotView.data = pieceData;
					
					CollisionTriggerable trigger = slot.AddComponent<CollisionTriggerable>();
					trigger.dispatcher.AddListener( CollisionEvent.TRIGGER_ENTER, OnSlotEnter );
					trigger.dispatcher.AddListener( CollisionEvent.TRIGGER_EXIT, OnSlotExit );
									
					slot.transform.parent = slotContainer.transform;
					slot.transform.position = new Vector3( pieceData.X, -pieceData.Y, currentSlotZ-- );
					slot.transform.localScale *= downScaleRatio;
					currentSlots.Add( slot );
				}
			}
			
			// Iterates over a copy so slots can be removed from currentSlots during the loop.
			foreach( GameObject slot in new List<GameObject>( currentSlots ) ) {
				bool slotIsReferenced = false;
				foreach( PuzzlePieceVO vo in slots ) {					
					if( slot.name == vo.ID + "Slot" ) {
						slotIsReferenced = true;
					}	
				}				
				
				if( !slotIsReferenced ) {
					DestroySpecificSlot( slot );
					currentSlots.Remove( slot );
				}
			}
		}
		
		/// <summary>
		/// Prefer a prefab (preloaded scene object or Resources prefab); only when none exists is a
		/// plain tk2d sprite built from the sprite collection.
		/// </summary>
		private GameObject GetAsset( PuzzleAssetVO assetData, GameObject assetHolder, bool onBoard ) {
			GameObject asset = null;
			
			asset = GetAssetPrefab( assetData, assetHolder, onBoard );
			
			if (asset == null) {
				// if there wasn't a prefab, load an image		
				asset = GetAssetImage( assetData, assetHolder, onBoard );
			}
			
			return asset;
		}

		// implemented to get the prefab
		private GameObject GetAssetPrefab( PuzzleAssetVO assetData, GameObject assetHolder, bool onBoard ) {
			string layer = string.Empty;
			float z = 0f;
			Vector3 position = Vector3.zero;
			
			if( assetData is PuzzleBackgroundVO ) {
				layer = RESOURCES_BACKGROUNDS_DIR;
				z = currentBackgroundZ--;
				position = new Vector3( puzzle.CurrentFrame.X, -puzzle.CurrentFrame.Y, z );
			}
			
			else if( assetData is PuzzleForegroundVO ) {
				layer = RESOURCES_FOREGROUNDS_DIR;
				z = currentForegroundZ--;
				position = new Vector3( puzzle.CurrentFrame.X, -puzzle.CurrentFrame.Y, z );
			}
			
			else if( assetData is PuzzleGroupVO ) {
				layer = RESOURCES_GROUPS_DIR;
				z = currentPiece.transform.position.z;
				position = new Vector3( assetData.X, -assetData.Y, z );				
			}
			
			else if( assetData is PuzzlePieceVO ) {
				layer = RESOURCES_PIECES_DIR;
				if( onBoard ) {
					// Direct-to-board pieces have no dragged piece to copy z from, so they take
					// the next slot z instead.
					z = (assetData as PuzzlePieceVO).DirectToBoard ? currentSlotZ-- : currentPiece.transform.position.z;
				} else {
					z = currentPieceZ--;
				}
				
				position = onBoard ? new Vector3( assetData.X, -assetData.Y, z ) : new Vector3( defaultPiecePos.x, defaultPiecePos.y, z );
			}
			
			string path = RESOURCES_PUZZLES_PATH + puzzle.ID + "/" + layer;
			
			//if we are preloaded, look for prefabs already loaded into scene						
			GameObject assetPrefab = null;
			// A preloaded object is reused as is rather than copied, and its animation is
			// restarted so it plays on placement: the puffer_fish and seahorse bone animations
			// play their action clip then queue an idle, other legacy animations play their
			// default, and tk2d animators or Spine reloadables restart.
			if(_preloadedPiecesAndGroups) {
				if(assetData is PuzzlePieceVO || assetData is PuzzleGroupVO) {
					GameObject container = GameObject.Find (assetData.ID);
					if(container != null && container.tag.Equals("PreloadItem")) {
						assetPrefab = container;											
						if(assetPrefab.GetComponentInChildren<Animation>() != null) {
							if(assetPrefab.name == "puffer_fish") {
								assetPrefab.GetComponentInChildren <SmoothMoves.BoneAnimation>().Play("puffer fish");
								assetPrefab.GetComponentInChildren <SmoothMoves.BoneAnimation>().PlayQueued("puffer fish idle");
							} else if (assetPrefab.name == "seahorse") {
								assetPrefab.GetComponentInChildren <SmoothMoves.BoneAnimation>().Play("seahorse_orange_action");
								assetPrefab.GetComponentInChildren <SmoothMoves.BoneAnimation>().PlayQueued("seahorse_orange_idle");
							} else {
								assetPrefab.GetComponentInChildren <Animation>().Play();
							}
							Debug.Log ("MY ASSETPREFAB NAME: " + assetPrefab.name);
						} else if (assetPrefab.GetComponentInChildren<tk2dSpriteAnimator>() != null) {
							assetPrefab.GetComponentInChildren<tk2dSpriteAnimator>().Play();
						} else if (assetPrefab.GetComponentInChildren<IReloadableSpineAnimation>() != null) {
							IReloadableSpineAnimation[] animators = assetPrefab.GetComponentsInChildren<IReloadableSpineAnimation>();
							foreach(var animator in animators) {
								animator.ReloadAnimation();
							}
						}
					}
				}
			}
			
			// Fallback when nothing preloaded matched: load the prefab from
			// "puzzles/<ID>/<folder>/<assetID>" and instantiate it.
			if(assetPrefab == null) {	
				//a native unity prefab instantiate
				assetPrefab = (Resources.Load( path + assetData.ID, typeof(GameObject) ) as GameObject);
				if(assetPrefab != null) {
					assetPrefab = Object.Instantiate(assetPrefab);			
				}
			}
			
			// The result is renamed to the asset ID because later lookups such as CompletePiece's
			// transform.Find use that name.
			if( assetPrefab != null ) {
				assetPrefab.name = assetData.ID;
				assetPrefab.transform.parent = assetHolder.transform;
				assetPrefab.transform.position = position;				
			}
			
			return assetPrefab;
		}
		
		/// <summary>
		/// Builds a tk2d sprite named after the asset and places it on the board at (X, -Y) or at
		/// defaultPiecePos, scaled to the frame by downScaleRatio.
		/// </summary>
		private GameObject GetAssetImage( PuzzleAssetVO assetData, GameObject assetHolder, bool onBoard ) {			
			PuzzleFrameVO frame = puzzle.CurrentFrame;
			float downScaleRatio = frame.Width / puzzle.Resolution.getWidth( Orientation.LANDSCAPE );
			
			GameObject container = new GameObject();
			container.name = assetData.ID;
			tk2dSprite sprite = container.AddComponent<tk2dSprite>();
			tk2dSpriteCollectionData currentCollection = assetData is PuzzleGroupVO ? groupSpriteCollection : pieceSpriteCollection;
			sprite.SetSprite( currentCollection, assetData.ID );
			sprite.Build();
			container.transform.parent = assetHolder.transform;
			
			float z;
			Debug.Log("# omBoard = " + onBoard);
			if( onBoard ) {
				// On the board, direct pieces take a new slot z, other assets share the current
				// piece's depth.
				z = (assetData as PuzzlePieceVO != null && (assetData as PuzzlePieceVO).DirectToBoard) ? currentSlotZ-- : currentPiece.transform.position.z;
			} else {
				PuzzlePieceVO tempPiece = assetData as PuzzlePieceVO;
				// A non-zero ZOrder offsets from the piece counter without consuming it; with the
				// counter at 297 and ZOrder -5 the sprite gets z 292 and the counter stays 297.
				if( tempPiece != null && tempPiece.ZOrder != 0 ) {
					//adjust it by our Z
					z = currentPieceZ + tempPiece.ZOrder;
					Debug.Log("# manual zIndex = " + z);
				}
				else {
					z = currentPieceZ--;
				}
			}
			
			Vector3 position = onBoard ? new Vector3( assetData.X, -assetData.Y, z ) : new Vector3( defaultPiecePos.x, defaultPiecePos.y, z );
			container.transform.position = position;			
			container.transform.localScale *= downScaleRatio;
					
			return container;
		}
		
		/// <summary>
		/// Called after a correct drop and again at the start of NextPiece; the second call does
		/// nothing because currentPiece is already null. The placed piece's partner slot is
		/// destroyed, and the piece keeps its GameObject but loses its drag listeners and
		/// Draggable, so it stays on the board inert.
		/// </summary>
		private void DestroyCurrentPiece() {
			if (currentSlots != null && currentSlots.Count > 0 && currentPiece) {
				PuzzlePieceView pieceView = currentPiece.GetComponent<PuzzlePieceView>();
				for( int j=0; j<currentSlots.Count; j++ ) {
					GameObject slot = currentSlots[j];
					if( slot == pieceView.partnerSlot ) {
						Debug.Log("deleting match: "+slot.name+" and "+pieceView.partnerSlot.name + " pieceView: " + pieceView.name);
						DestroySpecificSlot( slot );
						currentSlots.RemoveAt( j );
					}
				}
			}
			
			if( currentPiece ) {
				Draggable drag = currentPiece.GetComponent<Draggable>();
				if( drag ) {
					drag.dispatcher.RemoveListener( InputEvent.DOWN, OnPieceDown);
					drag.dispatcher.RemoveListener( InputEvent.RELEASE, OnPieceRelease);					
					drag.enabled = false;
				}
				
				currentPiece = null;
			}
		}
		
		/// <summary>
		/// Listeners come off before Destroy so the slot's trigger dispatcher no longer calls back
		/// into this view.
		/// </summary>
		private void DestroySpecificSlot( GameObject slot ) {
			CollisionTriggerable trigger = slot.GetComponent<CollisionTriggerable>();
						
			trigger.dispatcher.RemoveListener( CollisionEvent.TRIGGER_ENTER, OnSlotEnter );
			trigger.dispatcher.RemoveListener( CollisionEvent.TRIGGER_EXIT, OnSlotExit );
						
			Destroy( slot );
		}		
		
		/// <summary>
		/// Starts a new frame: the lists are emptied while the previous frame's objects remain in
		/// the scene, "&lt;frame&gt;Pieces" and "&lt;frame&gt;Slots" containers are created for
		/// later Find calls, and the frame's piece collection
		/// "puzzles/&lt;ID&gt;/&lt;ID&gt;_&lt;res&gt;_&lt;frame&gt;" is loaded. With no current
		/// frame it returns before moving the cameras, so no piece is created.
		/// </summary>
		private void CreateFrame() {
			Debug.Log("# CreateFrame() - clearing pieces");
			pieces.Clear();
			currentSlots.Clear();
			
			PuzzleFrameVO frame = puzzle.CurrentFrame;
			
			if( frame == null ) { return; }
			
			string frameId = frame.ID;
			
			string puzzleId = puzzle.ID;
			string pieceFolderPath = RESOURCES_PUZZLES_PATH + puzzleId + "/";
			string spriteName = puzzleId + "_" + puzzle.Resolution.id + "_" + frameId;
			
			GameObject pieceContainer = new GameObject ( frameId + "Pieces" ) as GameObject;
			pieceContainer.transform.parent = this.transform;
			
			GameObject slotContainer = new GameObject ( frameId + "Slots" ) as GameObject;
			slotContainer.transform.parent = this.transform;
			
			pieceSpriteCollection = Resources.Load( pieceFolderPath + spriteName, typeof(tk2dSpriteCollectionData) ) as tk2dSpriteCollectionData;
			
			// Only the main camera fires the callback, so OnCreateFrameComplete runs once per
			// frame while both cameras follow the same zoom and position.
			PositionFrameCamera( boardMainCamera, true );
			PositionFrameCamera( boardMainBgCamera, false );
		}
		
		// deals with aspect in various resolutions (3-2, 16-9, 4-3)
		// will specify desired zoom for boards that are not captained correctly
		private delegate float FrameZoomSize (float targetSize, PuzzleFrameVO frame, PuzzleVO puzzle, int index);
		/// <summary>
		/// The base zoom is half the frame height, since orthographicSize is half the visible
		/// height; zoomFunc may replace it with a per-puzzle value for the current frame index. The
		/// first frame, and any frame in skip mode, is set instantly; later frames tween size and
		/// position over 0.5 s and fire the callback when the size tween ends.
		/// </summary>
		private void PositionFrameCamera(Camera camera, bool fireCallback) {
			// Fixed sizes for wide screens, keyed by puzzle and frame index; indexes without an
			// entry keep the computed size, so an orca frame 1 on 16:9 uses 721 whatever its
			// height.
			FrameZoomSize screen16by9Size = (targetSize, frame, puzzle, index) => {
				// normal orca values
				if( puzzle.ID == this.PuzzleName_Orca ) {
					if( index == 0 ) { targetSize = 213f; }
					if( index == 1 ) { targetSize = 721f; }				

				} else if( puzzle.ID == this.PuzzleName_Reef ) {
					if( index == 0 ) { targetSize = 679f; }
					if( index == 1 ) { targetSize = 1490f; }
			
				} else if( puzzle.ID == this.PuzzleName_Herring ) {
					if( index == 0 ) { targetSize = 40f; }
					if( index == 1 ) { targetSize = 137f; }
					if( index == 2 ) { targetSize = 705f; }
				}
				else if (puzzle.ID == this.PuzzleName_Submarine)
				{
					if (index == 0) { targetSize = 650f; }
				}
				else if (puzzle.ID == this.PuzzleName_Boat)
				{
					if (index == 0) { targetSize = 594f; }
					if (index == 1) { targetSize = 640f; }
					if (index == 2) { targetSize = 1151f; }
				}

				return targetSize;
			};

			FrameZoomSize screen3by2Size = (targetSize, frame, puzzle, index) => {
				// normal orca
				if( puzzle.ID == this.PuzzleName_Orca ) {
					if( index == 0 ) { targetSize = 248f; }
					if( index == 1 ) { targetSize = 724f; }				

				} else if( puzzle.ID == this.PuzzleName_Reef ) {
					if( index == 0 ) { targetSize = 703f; }
					if( index == 1 ) { targetSize = 1462f; }
			
				} else if( puzzle.ID == this.PuzzleName_Herring ) {
					if( index == 0 ) { targetSize = 50f; }
					if( index == 1 ) { targetSize = 139f; }
					if( index == 2 ) { targetSize = 711f; }
				}
				else if(puzzle.ID == PuzzleName_Submarine)
				{
					if (index == 0) { targetSize = 673f; }
				}
				else if (puzzle.ID == PuzzleName_Boat)
				{
					if (index == 0) { targetSize = 662f; }
					if (index == 1) { targetSize = 727f; }
					if (index == 2) { targetSize = 1316f; }
				}
				
				return targetSize;
			};

			// Narrow screens always keep the half-height size.
			FrameZoomSize screen4by3Size = (targetSize, frame, puzzle, index) => {
				return targetSize;
			};

			FrameZoomSize zoomFunc = (targetSize, frame, puzzle, index) => {

				// capture the aspect here
				//  AND MODIFY BASED ON SIZE
				// its all about the width
				float aspect = (float)Screen.width / Screen.height;
				// Aspect up to 1.4 uses the narrow table, up to 1.6 the middle one, and anything
				// wider the 16:9 one; 1280x800 is 1.6 and therefore uses the middle table.
				if (aspect <= 1.4f) {
					//4:3
					targetSize = screen4by3Size(targetSize, frame, puzzle, index);
				} else if (aspect <= 1.6f) {
					//16:10
					targetSize = screen3by2Size(targetSize, frame, puzzle, index);
				} else {
					//16:9
					targetSize = screen16by9Size(targetSize, frame, puzzle, index);
				}

				return targetSize;
			};

			PuzzleFrameVO frame = puzzle.CurrentFrame;
			
			float targetSize = frame.Height / 2f;			
			targetSize = zoomFunc(targetSize, frame, puzzle, puzzle.CurrentFrameIndex);
			
			if( skipTweens == false && puzzle.CurrentFrameIndex > 0 ) {				
				var orthoProperty = new FloatTweenProperty( "orthographicSize", targetSize, false );
				var orthoConfig = new GoTweenConfig();
				orthoConfig.addTweenProperty( orthoProperty );
				GoTween orthoTween = new GoTween( camera, 0.5f, orthoConfig );
				orthoTween.setOnCompleteHandler( (c) => {
					if( fireCallback ) { OnCreateFrameComplete(); }
					Go.removeTween( orthoTween );
				} );
			
				PositionTweenProperty positionProperty = new PositionTweenProperty( new Vector3( frame.X, -frame.Y, camera.transform.position.z ), false, false );
				var positionConfig = new GoTweenConfig();
				positionConfig.addTweenProperty( positionProperty );
				GoTween positionTween = new GoTween( camera.transform, 0.5f, positionConfig );
				positionTween.setOnCompleteHandler( (c) => {					
					Go.removeTween( positionTween );
				} );
			
				// Set before both tweens are added, and it stays SineInOut globally afterwards.
				Go.defaultEaseType = GoEaseType.SineInOut;
				
				Go.addTween( orthoTween );
				Go.addTween( positionTween );
			} else {
				camera.orthographicSize = targetSize;
				camera.transform.position = new Vector3( frame.X, -frame.Y, camera.transform.position.z );
				
				if( fireCallback ) { OnCreateFrameComplete(); }
			}
		}
		
		/// <summary>
		/// Converts pieceBg0's position from the UI background camera into viewport coordinates and
		/// back into the world through the main camera, so spawned pieces appear over pieceBg0 at
		/// any zoom. For the first frame only, narrower screens shift the spot left: -0.165
		/// viewport widths up to 1.4, -0.092 up to 1.55, -0.055 up to 1.68, none beyond.
		/// </summary>
		private void OnCreateFrameComplete() {
			Vector3 bgScreenPos = boardUiBgCamera.WorldToScreenPoint( pieceBg0.transform.position );
			Vector3 bgViewportPos = boardUiBgCamera.ScreenToViewportPoint( bgScreenPos );
			
			if( puzzle.CurrentFrameIndex == 0 ) {
				float aspect = (float)Screen.width / Screen.height;
				if( aspect <= 1.4f ) {
	                bgViewportPos += new Vector3( -0.165f, 0f, 0f );
	            } else if( aspect <= 1.55f ) {
	                bgViewportPos += new Vector3( -0.092f, 0f, 0f );
	            } else if( aspect <= 1.68f ) { 
	            	bgViewportPos += new Vector3( -0.055f, 0f, 0f );
	            }
			}

			defaultPiecePos = boardMainCamera.ViewportToWorldPoint( bgViewportPos );
			
			// Creates the frame's first piece from the cursor, which NextPiece already advanced.
			StartCoroutine(Lockotron5000.WaitForRelease( () => {CreatePiece( puzzle.CurrentPiece );} ));
		}
		
		/// <summary>
		/// Builds every background prefab under one container on the board.mainBg layer;
		/// backgrounds have no sprite fallback, so a missing prefab is skipped. Each non-black
		/// colour becomes the mainBg camera's clear colour, so the last one wins.
		/// </summary>
		private void CreateBackgrounds() {
			List<PuzzleBackgroundVO> backgrounds = puzzle.Backgrounds;
			
			if( backgrounds == null || backgrounds.Count == 0 ) { return; }
			
			GameObject bgContainer = new GameObject( "background" ) as GameObject;
			bgContainer.layer = LayerMask.NameToLayer( "board.mainBg" );
			bgContainer.transform.parent = this.transform;
						
			for( int i = 0; i < backgrounds.Count; i++ ) {
				PuzzleBackgroundVO background = backgrounds[i];

				if ( (Color)background.color != Color.black ) {
					GameBoardCamera.mainBg.backgroundColor = background.color;
				}

				GameObject bgPrefab = GetAssetPrefab( background, bgContainer, true );
				
				if(bgPrefab) {
					// turn the sprites children to background
					bgPrefab.layer = LayerMask.NameToLayer( "board.mainBg" );
					// The whole prefab moves to the background layer, then direct children tagged
					// AlwaysDefaultLayer and their subtrees go back to Default; deeper tagged
					// objects are not checked.
					ChangeLayerRecursively(bgPrefab.transform, "board.mainBg");					
					for (int _index = 0; _index < bgPrefab.transform.childCount; _index++) {
						if (bgPrefab.transform.GetChild(_index).gameObject.tag == "AlwaysDefaultLayer") {
							// turn the bg object layer back to default if it has that tag
							bgPrefab.transform.GetChild(_index).gameObject.layer = LayerMask.NameToLayer( "Default" );
							ChangeLayerRecursively(bgPrefab.transform.GetChild(_index), "Default");
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Foregrounds are prefab-only too, each taking the next foreground z.
		/// </summary>
		private void CreateForegrounds() {
			List<PuzzleForegroundVO> foregrounds = puzzle.Foregrounds;
			
			if( foregrounds == null || foregrounds.Count == 0 ) { return; }
			
			GameObject fgContainer = new GameObject( "foreground" ) as GameObject;
			fgContainer.transform.parent = this.transform;
			
			for( int i = 0; i < foregrounds.Count; i++ ) {
				PuzzleForegroundVO foreground = foregrounds[i];
				GetAssetPrefab( foreground, fgContainer, true );
			}		
		}

		/// <summary>
		/// Changes only descendants, not the given transform itself, which is why callers set the
		/// root's layer separately.
		/// </summary>
		private void ChangeLayerRecursively(Transform transform, string layerName) {
			foreach (Transform child in transform) {
				child.gameObject.layer = LayerMask.NameToLayer(layerName);
				ChangeLayerRecursively(child, layerName);
			}
		}
		
		/// <summary>
		/// Fast-forwards to a saved position: the first NextPiece builds the first frame, each
		/// frame before frameIndex is finished by force-placing pieces up to and including its
		/// LastInFrame piece, then pieceIndex more pieces are placed. frameIndex 1 and pieceIndex 2
		/// finish frame 0 and place two pieces of frame 1. ForceNextPiece returns early without a
		/// current piece.
		/// </summary>
		private void SetState( int frameIndex, int pieceIndex ) {
			NextPiece();
			
			for( int i = 0; i < frameIndex; i++ ) {
				while( puzzle.CurrentPiece != null && !puzzle.CurrentPiece.LastInFrame ) {
					ForceNextPiece();
				}
				ForceNextPiece();
			}
		
			for( int i = 0; i < pieceIndex; i++ ) {
				ForceNextPiece();
			}
		}
		
		/// <summary>
		/// Simulates a press, a touch of the matching slot and a release with animations off, so
		/// OnPieceRelease takes the correct-drop path.
		/// </summary>
		private void ForceNextPiece() {
			if( currentPiece == null ) { return; }
			skipTweens = true;
			OnPieceDown( null );
			currentTouchingSlot = GetSlotForPiece( currentPiece );
			OnPieceRelease( null );
			skipTweens = false;
		}
		
		/// <summary>
		/// Returns the first current slot whose ID equals the piece's ID, or null.
		/// </summary>
		private GameObject GetSlotForPiece( GameObject piece ) {
			PuzzlePieceVO viewData = piece.GetComponent<PuzzlePieceView>().data;
			
			foreach( GameObject slot in currentSlots ) {
				PuzzlePieceVO slotData = slot.GetComponent<PuzzleSlotView>().data;
				if( viewData.ID == slotData.ID ) {
					return slot;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Disables every other slot's collider so dragging across wrong slots raises no trigger
		/// events.
		/// </summary>
		private void SetActiveSlotCollider( GameObject piece ) {
			PuzzlePieceVO viewData = piece.GetComponent<PuzzlePieceView>().data;
			
			foreach( GameObject slot in currentSlots ) {
				PuzzlePieceVO slotData = slot.GetComponent<PuzzleSlotView>().data;
				slot.GetComponent<BoxCollider>().enabled = ( viewData.ID == slotData.ID );
			}
		}
		
		/// <summary>
		/// Completes a piece that needs no dragging. When it ends neither frame nor group, the next
		/// piece follows at once; otherwise the feedback started by CompleteFrame or CompleteGroup
		/// calls NextPiece later.
		/// </summary>
		private void PieceOnBoardImmediate() {
			CompletePiece();
			
			bool lastPieceInGroup = false;
			bool lastPieceInFrame = false;
			
		    // Frame completion here passes false, so its feedback runs after the 0.3 s delay
		    // instead of the frame feedback path. The group runs its own feedback only when the
		    // frame does not also end.
		    if( puzzle.CurrentPiece.LastInFrame ) {
				lastPieceInFrame = true;
				CompleteFrame( false );
			}
			
			if( puzzle.CurrentPiece.LastInGroup ) {
				lastPieceInGroup = true;			
				CompleteGroup( !lastPieceInFrame );
			}
									
			if( !(lastPieceInGroup || lastPieceInFrame) ) {
				NextPiece();
			}
		}
		
		/// <summary>
		/// Handles a correct drop. The piece is completed and, if Removeable, recorded for the end
		/// ceremony. A finished puzzle completes its group and the puzzle; a frame or group end
		/// starts feedback that later calls NextPiece; otherwise the next piece comes now in skip
		/// mode or after the piece's delay.
		/// </summary>
		private void PieceOnBoard() {
			CompletePiece();
			
			PuzzlePieceView pieceView = currentPiece.GetComponent<PuzzlePieceView>();
			if (pieceView != null && pieceView.data.Removeable) {
				GameBoardEventData data =
					new GameBoardEventData {
						puzzleId = puzzle.ID,
						frameId = puzzle.CurrentFrame.ID,
						groupId = puzzle.CurrentGroup == null ? null : puzzle.CurrentGroup.ID,
						pieceId = puzzle.CurrentPiece.ID
					}; 
				_removables.Add(currentPiece, data);
                _removablePositions[currentPiece] = currentPiece.transform.position;
			}

			bool puzzleFinished = puzzle.PuzzleFinished();
			bool lastPieceInGroup = false;
			bool lastPieceInFrame = false;
			
			// On the last piece CompletePuzzle(true) starts the particle feedback, and NextPiece
			// is also called right away.
			if( puzzleFinished ) {
				CompleteGroup( false );
				CompletePuzzle( true );
				NextPiece();
				return;
			}
			
		    if( puzzle.CurrentPiece.LastInFrame ) {
				lastPieceInFrame = true;
				CompleteFrame( true );
			}
			
			// When the frame also ended, the group completes without its own feedback, so only the
			// frame feedback advances the board.
			if( puzzle.CurrentPiece.LastInGroup ) {
				lastPieceInGroup = true;
				if ( lastPieceInFrame )
					CompleteGroup( false );
				else
					CompleteGroup( true );
			}
									
			// Without animations the next piece is created synchronously, which keeps SetState's
			// loop working; with animations the piece is made inert first so it cannot be dragged
			// during the delay.
			if( !(lastPieceInGroup || lastPieceInFrame) ) {
				if( skipTweens ) {
					NextPiece();
				} else {
					DestroyCurrentPiece();
					StartCoroutine( NextPieceDelay() );
				}
			} else if( !skipTweens ) {
				DestroyCurrentPiece();
			}
		}

		/// <summary>
		/// While waiting, CurrentPiece is still the piece just placed, so its Delay sets the pause;
		/// 0.5 s is used when there is none.
		/// </summary>
		IEnumerator NextPieceDelay() {
			float delay = puzzle.CurrentPiece == null ? 0.5F : puzzle.CurrentPiece.Delay;
			yield return new WaitForSeconds( delay );
			NextPiece();
		}
		
		
		
/******************************************
 * Feedback
 ******************************************/
 		
		private void CompletePuzzle( bool doFeedback ) {			
			//Defensive coding to prevent still active piece from clipping below the win banner
			pieceBg0.SetActive( false );
			
			// PUZZLE_COMPLETE is followed by PAYOUT_INIT now, and PAYOUT_START is sent later from
			// CompletePuzzleFeedback. Without feedback, the completion path runs after the 0.3 s
			// delay.
			GameBoardEventData data;

			dispatcher.Dispatch( GameBoardEvent.PUZZLE_COMPLETE, data = new GameBoardEventData() { puzzleId = puzzle.ID } );
			dispatcher.Dispatch( GameBoardEvent.PAYOUT_INIT, data = new GameBoardEventData() { puzzleId = puzzle.ID } );
			
			if( doFeedback ) {
				DoPuzzleFeedback();
			} else {
				StartCoroutine( DelayCompleteFeedback( CompletePuzzleFeedback ) );
			}

			Debug.Log("CompletePuzzle");
		}

		/// <summary>
		/// Announces the frame end (ignoreSound when the piece has SoundOverride) and either runs
		/// the frame feedback or waits 0.3 s; both routes end in CompleteFrameFeedback and
		/// NextPiece.
		/// </summary>
		private void CompleteFrame( bool doFeedback ) {			
			GameBoardEventData data =
			new GameBoardEventData {
				puzzleId = puzzle.ID,
				groupId = puzzle.CurrentFrame.ID
			};
			if( puzzle.CurrentPiece.SoundOverride ) { data.ignoreSound = true; }
			
			dispatcher.Dispatch( GameBoardEvent.FRAME_COMPLETE, data );

			if ( doFeedback ){
				DoFrameFeedback();
			} else {
				StartCoroutine( DelayCompleteFeedback( CompleteFrameFeedback ) );
			}

			Debug.Log("CompleteFrame");
		}
		
		/// <summary>
		/// Unless the group is missing or has IgnoreReplace, the separate pieces under
		/// "&lt;group&gt;Pieces" are replaced by the group's combined asset at board depth. Without
		/// a Spine skeleton its material gets the BlendVertexColor2 shader with a glow, and
		/// PuzzleGroupView.glowDing plays, so that asset needs a Renderer. Child group containers
		/// found by the child group's ID are destroyed as well.
		/// </summary>
		private void CompleteGroup( bool doFeedback ) {
			Debug.Log("start completegroup");
			PuzzleFrameVO frame = puzzle.CurrentFrame;
			string frameId = frame.ID;
			
			PuzzleGroupVO group = frame.CurrentGroup;
			string groupId = group == null ? null : group.ID;
			
			if ( groupId != null && !group.IgnoreReplace ) {
				GameObject pieceContainer = base.transform.Find( frameId + "Pieces" ).gameObject;
				Transform pieces = pieceContainer.transform.Find( groupId + "Pieces" );
				if ( pieces != null ){
					GameObject groupPieces = pieces.gameObject;
					GameObject completedGroup = GetAsset( group, pieceContainer, true );
					if (completedGroup.GetComponentInChildren<SkeletonAnimation>() == null) {
						completedGroup.GetComponent<Renderer>().material.shader = Shader.Find("tk2d/BlendVertexColor2"); 
						completedGroup.GetComponent<Renderer>().material.SetFloat("_OverrideTKColor", 1f);
						completedGroup.GetComponent<Renderer>().material.SetColor("_OverrideColor", new Color(1f, 1f, 1f, 0f));
						completedGroup.GetComponent<Renderer>().material.SetColor("_GlowColorMult", new Color(1f, 1f, 1f, 1f));
						var groupView = completedGroup.AddComponent<PuzzleGroupView>();
						groupView.glowDing();
                    }					
					Destroy( groupPieces );
				}
				
				foreach ( PuzzleGroupVO childGrp in group.Groups ){
					Transform childContainer = pieceContainer.transform.Find( childGrp.ID );
					
					if ( childContainer != null ){
						GameObject childPieces = childContainer.gameObject;
						
						Destroy( childPieces );
					}
				}
			}
			
			// A silent or group-less completion dispatches nothing, but still advances through the
			// delayed feedback when doFeedback is set.
			if( groupId != null && !group.Silent ){
				GameBoardEventData data =
				new GameBoardEventData {
					puzzleId = puzzle.ID,
					frameId = frameId,
					groupId = puzzle.CurrentGroup.ID
				};
				if( puzzle.CurrentPiece.SoundOverride ) { data.ignoreSound = true; }
				dispatcher.Dispatch( GameBoardEvent.GROUP_COMPLETE, data );

				if ( doFeedback )
					DoGroupFeedback();
			} else if ( doFeedback ) {
				StartCoroutine( DelayCompleteFeedback( CompleteGroupFeedback ) );
			}
 
			Debug.Log("CompleteGroup");
		}

		/// <summary>
		/// When the placed piece is named "captain", the scene's "steering wheel" object stops
		/// rendering; currentPiece must not be null here.
		/// </summary>
		private void ArrRemoveTheSteeringWheelHack () {
			Debug.Log("currentPiece = " + currentPiece.name);
			if (currentPiece.name == "captain") {
				var steeringWheelToHide = GameObject.Find("steering wheel");
				if (steeringWheelToHide != null) {
					steeringWheelToHide.GetComponent<Renderer>().enabled = false;
				}
			}
		}
				
		/// <summary>
		/// Only dragged pieces are swapped: the placed sprite holder gets DropBounce, and if a
		/// completed prefab exists it is placed at the board position and the holder destroyed;
		/// without a prefab the sprite stays. PIECE_COMPLETE goes out unless the piece is Silent.
		/// Direct-to-board pieces do neither.
		/// </summary>
		private void CompletePiece() {
			ArrRemoveTheSteeringWheelHack();

			PuzzleFrameVO frame = puzzle.CurrentFrame;
			string frameId = frame.ID;
			
			PuzzleGroupVO group = frame.CurrentGroup;
			string groupId = group == null ? null : group.ID;
			
			PuzzlePieceVO pieceData = frame.CurrentPiece;
			string pieceId = pieceData == null ? null : pieceData.ID;
			
			string pieceContainerPath = frameId + "Pieces";
			// The container path is "<frame>Pieces" or "<frame>Pieces/<group>Pieces", matching
			// where CreatePiece put the piece; transform.Find accepts the slash path.
			pieceContainerPath += group == null ? string.Empty : "/" + groupId + "Pieces";
						
			if( pieceId == null ) { return; }

			if( !pieceData.DirectToBoard ) {
				GameObject pieceContainer = base.transform.Find( pieceContainerPath ).gameObject;
				Transform pieceHolderT = pieceContainer.transform.Find( pieceId );
				if ( pieceHolderT != null ){
					GameObject pieceHolder = pieceHolderT.gameObject;

					PuzzlePieceView animHandler = pieceHolder.GetComponent( typeof(PuzzlePieceView) ) as PuzzlePieceView;
					if (animHandler != null) {
						animHandler.DropBounce();
					}
					
					GameObject completedPiece = GetAssetPrefab( pieceData, pieceContainer, true );
					if( completedPiece != null ) {
						Debug.Log("# Found asset for '"+pieceData.ID+"' - Destroying pieceHolder");
						Destroy( pieceHolder );
		
					} else {
						Debug.Log("# No asset for '"+pieceData.ID+"' found");
					}
				}
				
				if( !pieceData.Silent ){				
					GameBoardEventData data =
					new GameBoardEventData {
						puzzleId = puzzle.ID,
						frameId = frameId,
						groupId = groupId,
						pieceId = puzzle.CurrentPiece.ID
					};
					
					dispatcher.Dispatch( GameBoardEvent.PIECE_COMPLETE, data );
				}
			}
		}
				
		/// <summary>
		/// Places the particle effect at the centre of the foreground camera's native resolution
		/// (camera position plus half the native width and height) at z 30, and hands it
		/// CompletePuzzleFeedback as its completion handler. In skip mode the completion comes
		/// after 0.3 s instead.
		/// </summary>
		private void DoPuzzleFeedback() {
			if( skipTweens == false ) {
				//feedback tweens are relative to frame, but should not scale with frame - so must be scaled to scene resolution
				Vector2 nativeRes = boardFGCamera.GetComponent<tk2dCamera>().NativeResolution;
				particleOne.transform.position = new Vector3( boardFGCamera.transform.position.x + nativeRes.x/2, boardFGCamera.transform.position.y + nativeRes.y/2, 30 );
				particleOne.GetComponent<testParticleActivate>().setOnCompleteHandler( CompletePuzzleFeedback );
				particleOne.GetComponent<testParticleActivate>().StartMe();
				
				if( _ceaseAllActivities ) {Debug.LogError("<Error> Played sound after puzzle ended. 'DoPuzzleFeedback'");}

				var successSound = new SoundEventData("sparkles");
				successSound.Play();
			} else {
				StartCoroutine( DelayCompleteFeedback( CompletePuzzleFeedback ) );
			}
		}

		/// <summary>
		/// Removable pieces slide off first, then PAYOUT_START is dispatched and NextPiece runs
		/// once more.
		/// </summary>
		private void CompletePuzzleFeedback() {
			Debug.Log("puzzle feedback complete");			
			Destroy( spirals );
			
			MoveRemovablePieces( true, null );
			if( _ceaseAllActivities ) {Debug.LogError("<Error> Sending 'PAYOUT_START' after puzzle ended.");}
			dispatcher.Dispatch( GameBoardEvent.PAYOUT_START, new GameBoardEventData { puzzleId = puzzle.ID } );
			
			NextPiece();
		}

		/// <summary>
		/// With remove true (puzzle end) removable pieces tween off by a per-puzzle offset over 2
		/// s; with remove false (leaving) they tween back to their stored positions, but only if
		/// they were removed. Only the submarine and boat puzzles move anything; all others invoke
		/// the callback and return.
		/// </summary>
		private void MoveRemovablePieces(bool @remove, System.Action callback) {
			if( @remove ) { _partsRemoved = true; }
			if( !_partsRemoved && !@remove ) { if(callback != null) {callback();}	return;	}
			
			if( !@remove ) { GameScene.MAIN.contextDispatcher.Dispatch(GameBoardEvent.MUTE_SHIT); }
			Debug.Log("# RemoveRemovablePieces");

			Vector3 offset = Vector3.zero;
			var repeatSoundToken = System.Guid.NewGuid().ToString();
			if( puzzle.ID.Equals( PuzzleName_Submarine ) ) {
				offset = new Vector3( 0f, 2067f, 0f );
				repeatSoundToken = "sub outside";
			} else if(puzzle.ID.Equals(PuzzleName_Boat)) {
				offset = new Vector3 (4500f, 0f, 0f);
				repeatSoundToken = "boat final";
			}
			else {
				if(callback != null) {
					callback();
				}
				return;
			}

			// The offsets are defined for the return trip, so removal negates them: a boat piece
			// at (1000, -500) slides to (-3500, -500).
			if( @remove ) { offset = -offset; }

			bool callbackCalled = false;
			bool haveRepeatSoundToken = false;
			// Runs the callback at most once; when a returning piece's ID contains the repeat
			// token, it waits for that piece's tween and the "barrel" sound, otherwise it runs
			// right after the tweens are started.
			System.Action completition = () => {
				if(!callbackCalled && callback != null) {
					callbackCalled = true;
					if( @remove ) { GameScene.MAIN.contextDispatcher.Dispatch(GameBoardEvent.PLAY_SHIT); }
					callback();
				}
			};
			foreach (var removable in _removables) {
				{
					GameBoardEventData data = removable.Value;
					var toVector = @remove ? removable.Key.transform.position + offset : _removablePositions[ removable.Key ];
					
					// Any tween still running on the piece is killed so the new move is not fought
					// by an earlier one.
					Go.killAllTweensWithTarget(removable.Key.transform);
					var tween = Go.to(removable.Key.transform, 2f, new GoTweenConfig().position(toVector));

					if(data.pieceId.Contains(repeatSoundToken)) {
						haveRepeatSoundToken = true;
					}

					tween.setOnCompleteHandler(tween1 => {
						if(!@remove && data.pieceId.Contains(repeatSoundToken)) {
							if( _ceaseAllActivities ) {Debug.LogError("<Error> Played sound after puzzle ended. 'MoveRemovablePieces'");}
							var clunk = new SoundEventData("barrel", completition, -1f);
							GameScene.MAIN.contextDispatcher.Dispatch(SoundEvent.PLAY, clunk);
						}
					});
				}
			}
			
			if(!haveRepeatSoundToken) {
				completition();
			}
		}
		
		/// <summary>
		/// In both modes the frame completion advances only after the 0.3 s DelayCompleteFeedback
		/// wait.
		/// </summary>
		private void DoFrameFeedback() {		
			if( skipTweens == false ) {
				Debug.Log("frame feedback");
				StartCoroutine( DelayCompleteFeedback( CompleteFrameFeedback ) );
			} else {
				StartCoroutine( DelayCompleteFeedback( CompleteFrameFeedback ) );
			}
		}
		
		/// <summary>
		/// NextPiece then sees the last piece of the frame and builds the next frame.
		/// </summary>
		private void CompleteFrameFeedback() {
			Debug.Log("frame feedback complete");			
			
			Destroy( twirly );
			
			NextPiece();
		}
		
		/// <summary>
		/// Waits 0.3 s of scaled time, so the wait stretches or freezes with Time.timeScale.
		/// </summary>
		IEnumerator DelayCompleteFeedback( System.Action doFunc ) {
			yield return new WaitForSeconds( 0.3f );			
			doFunc();
		}
		
		/// <summary>
		/// In skip mode the group completes synchronously so SetState keeps advancing.
		/// </summary>
		private void DoGroupFeedback() {
			if( skipTweens == false ) {
				Debug.Log("dogroupfeedback");
				StartCoroutine( DelayCompleteFeedback( CompleteGroupFeedback) );
			} else {
				CompleteGroupFeedback();
			}
		}
		
		private void CompleteGroupFeedback() {
			Debug.Log("group feedback complete");
			NextPiece();
		}
		
		/// <summary>
		/// Reset then MoveNext position + 1 times leaves Current on the element at that index:
		/// position 2 means three calls and the third element. Enumerators that do not support
		/// Reset throw here.
		/// </summary>
		private void SetEnumeratorPosition( System.Collections.IEnumerator enumerator, int position ) {
			enumerator.Reset();
			for( int i = 0; i <= position; i++ ) { enumerator.MoveNext(); }
		}
		
		/// <summary>
		/// Both corners of pieceBg0 are scaled by 0.8 before subtracting, so the allowed size is
		/// 80% of its screen extent. The piece is measured at its current scale, downScaleRatio, so
		/// multiplying the ratio by allowed/measured gives a scale where it just fits. A 400x320
		/// allowance and a 600x200 piece give xScale 0.667·ratio and yScale 1.6·ratio, so
		/// 0.667·ratio.
		/// </summary>
		private Vector3 GetScaleForPiece( GameObject piece ) {			
			float downScaleRatio = puzzle.CurrentFrame.Width / puzzle.Resolution.getWidth( Orientation.LANDSCAPE );
			
			Vector3 pieceMax = GameBoardCamera.mainCamera.WorldToScreenPoint( piece.GetComponent<Renderer>().bounds.max );
			Vector3 pieceMin = GameBoardCamera.mainCamera.WorldToScreenPoint( piece.GetComponent<Renderer>().bounds.min );
			Vector3 pieceBounds = pieceMax - pieceMin;
			
			float bgMargin = 0.8f;	// this may have to change for weird aspects
			Vector3 bgMax = bgMargin * GameBoardCamera.uiBgCamera.WorldToScreenPoint( pieceBg0.GetComponent<Renderer>().bounds.max );
			Vector3 bgMin = bgMargin * GameBoardCamera.uiBgCamera.WorldToScreenPoint( pieceBg0.GetComponent<Renderer>().bounds.min );
			Vector3 bgBounds = bgMax - bgMin;
			Debug.Log("piece size: "+pieceBounds+ " bg size: "+bgBounds);

			Vector3 scale = new Vector3( 1, 1, 1 );
			if( pieceBounds.x > bgBounds.x || pieceBounds.y > bgBounds.y ) {
				float xScale = downScaleRatio * bgBounds.x/ pieceBounds.x;
				float yScale = downScaleRatio * bgBounds.y / pieceBounds.y;
				Debug.Log("xscale: "+xScale+" yscale: "+yScale);
				float minScale = Mathf.Min( xScale, yScale );
				scale.x = scale.y = minScale;
			} else {
				scale.x = downScaleRatio;
				scale.y = downScaleRatio;
			}
			
			scale.z = 1;
			
			return scale;
		}
		
		/// <summary>
		/// On grab the piece returns to full board scale (downScaleRatio), tweened over 0.2 s or
		/// set at once in skip mode, and FinalScale records that scale. PIECE_DOWN carries the
		/// current IDs, and the two listed final pieces also dispatch the mute event. evt is
		/// unused, so ForceNextPiece passes null.
		/// </summary>
		private void OnPieceDown( IEvent evt ) {
			float downScaleRatio = puzzle.CurrentFrame.Width / puzzle.Resolution.getWidth( Orientation.LANDSCAPE );
			Vector3 finalScale = currentPiece.transform.localScale;
			finalScale.x = finalScale.y = downScaleRatio;
			currentPiece.GetComponent<PuzzlePieceView>().FinalScale = finalScale;
			
			if( skipTweens == false ) {
				//scale tween
				ScaleTweenProperty scaleProperty = new ScaleTweenProperty( finalScale, false );
				var scaleConfig = new GoTweenConfig();
				scaleConfig.addTweenProperty( scaleProperty );
				GoTween tween = new GoTween( currentPiece.transform, 0.2f, scaleConfig );
				tween.setOnCompleteHandler( (c) => {
					Go.removeTween( tween );
				} );

				Go.defaultEaseType = GoEaseType.SineInOut;
				Go.addTween( tween );
			} else {
				//scale instantly
				currentPiece.transform.localScale = finalScale;
			}

			PuzzleFrameVO frame = puzzle.CurrentFrame;
			string frameId = frame == null ? null : frame.ID;
			
			PuzzleGroupVO group = frame == null ? null : frame.CurrentGroup;
			string groupId = group == null ? null : group.ID;
			
			GameBoardEventData data =
				new GameBoardEventData {
					puzzleId = puzzle.ID,
					frameId = frameId,
					groupId = groupId,
					pieceId = puzzle.CurrentPiece.ID
				};
			
			dispatcher.Dispatch( GameBoardEvent.PIECE_DOWN, data );

			if (puzzle.CurrentPiece.ID == "boat final" || puzzle.CurrentPiece.ID == "conning outside") {
				GameScene.MAIN.contextDispatcher.Dispatch(GameBoardEvent.MUTE_SHIT);
			}
		}
		
		/// <summary>
		/// A correct drop kills running tweens, snaps the piece to the slot's x and y at the slot's
		/// saved z, cancels hints and calls PieceOnBoard. A wrong drop sends it back to
		/// defaultPiecePos at its own z and spawn scale; with animations this counts a failure and
		/// dispatches PIECE_RETURN.
		/// </summary>
		private void OnPieceRelease( IEvent evt ) {
			PuzzlePieceVO viewData = null;
			if (currentPiece) {
				viewData = currentPiece.GetComponent<PuzzlePieceView>().data;
			}
			
			PuzzlePieceVO slotData = null;
			if (currentTouchingSlot) {
				slotData = currentTouchingSlot.GetComponent<PuzzleSlotView>().data;
			}
			
			if( viewData != null && slotData != null && viewData.ID == slotData.ID ) {				
				PuzzleSlotView currentTempSlot = currentTouchingSlot.GetComponent<PuzzleSlotView>();
				
				Go.killAllTweensWithTarget(currentPiece.transform);
				
				currentPiece.transform.position = new Vector3( currentTouchingSlot.transform.position.x, currentTouchingSlot.transform.position.y, currentTempSlot.storeZ );

				currentPiece.GetComponent<PuzzlePieceView>().SetHintEnabled(false);						
				StopCoroutine( "showHint" );
								
				PieceOnBoard();
			} else {
				
				Vector3 defPos = new Vector3( defaultPiecePos.x, defaultPiecePos.y, currentPiece.transform.position.z );
				Vector3 slotScale = currentPiece.GetComponent<PuzzlePieceView>().SlotScale;
				
				if( skipTweens == false ) {
					Debug.Log("piece release");
					
					// The first miss makes failCounter 1; the second makes it 2, which reaches
					// hintFails, and the partner slot's hint turns on.
					failCounter++;
					if( failCounter >= hintFails ) {
						GameObject slot = currentPiece.GetComponent<PuzzlePieceView>().partnerSlot;
						slot.GetComponent<PuzzleSlotView>().setHintEnabled( true );
					}
					
					PositionTweenProperty positionProperty = new PositionTweenProperty( defPos, false, false );
					ScaleTweenProperty scaleProperty = new ScaleTweenProperty( slotScale, false );
					var config = new GoTweenConfig();
					config.addTweenProperty( positionProperty );
					config.addTweenProperty( scaleProperty );
					GoTween tween = new GoTween( currentPiece.transform, 0.2f, config );
					tween.setOnCompleteHandler( (c) => {Go.removeTween( tween ); } );
					Go.defaultEaseType = GoEaseType.SineInOut;
					Go.addTween( tween );
					
					GameBoardEventData data =
				new GameBoardEventData {
					puzzleId = puzzle.ID,
					frameId = puzzle.CurrentFrame.ID,
					groupId = puzzle.CurrentGroup == null ? null : puzzle.CurrentGroup.ID,
					pieceId = puzzle.CurrentPiece.ID
				};
					
					dispatcher.Dispatch( GameBoardEvent.PIECE_RETURN, data );
				} else {
					currentPiece.transform.position = defPos;
					currentPiece.transform.localScale = slotScale;
				}
			}
			
			// PIECE_UP is sent after every release; its IDs are read after PieceOnBoard, so when
			// that advanced the puzzle synchronously they describe the new position.
			PuzzleFrameVO frame = puzzle.CurrentFrame;
			string frameId = frame == null ? null : frame.ID;
			
			PuzzleGroupVO group = frame == null ? null : frame.CurrentGroup;
			string groupId = group == null ? null : group.ID;
			
			
            GameBoardEventData data2 =
				new GameBoardEventData {
					puzzleId = puzzle.ID,
					frameId = frameId,
					groupId = groupId
				};
			dispatcher.Dispatch( GameBoardEvent.PIECE_UP, data2 );
		}
				
		/// <summary>
		/// Records the slot only when its ID equals the entering piece's ID; a wrong slot leaves
		/// currentTouchingSlot unchanged.
		/// </summary>
		private void OnSlotEnter( IEvent evt ) {
			CollisionEventData data = evt.data as CollisionEventData;
			
			PuzzlePieceVO slotData = null;
			if( data.trigger.gameObject ) { slotData = data.trigger.gameObject.GetComponent<PuzzleSlotView>().data; }
			
			PuzzlePieceVO viewData = null;
			if( data.collider.gameObject ) { viewData = data.collider.gameObject.GetComponent<PuzzlePieceView>().data; }
		
			if( viewData != null && slotData != null && viewData.ID == slotData.ID ) {
				currentTouchingSlot = data.trigger.gameObject;
			}
		}
		
		/// <summary>
		/// Any exit clears the touching slot, so a piece that leaves its slot before release is
		/// treated as a wrong drop.
		/// </summary>
		private void OnSlotExit( IEvent evt ) {
			currentTouchingSlot = null;
		}
		
		/// <summary>
		/// One-shot listener registered by NextPiece's pause branch; if the continue button already
		/// resumed the puzzle, paused is false and nothing more happens.
		/// </summary>
		private void OnUnpausePuzzle( IEvent evt ) {
			dispatcher.RemoveListener( GameBoardEvent.UNPAUSE_PUZZLE, OnUnpausePuzzle );
			if( paused ) {
				NextPiece();
			}
		}
		
		/// <summary>
		/// After the timeout the current piece's partner slot shows its hint; CreatePiece restarts
		/// this per piece and a correct drop stops it.
		/// </summary>
		IEnumerator showHint() {
			yield return new WaitForSeconds( hintTimeout );
			
			GameObject slot = currentPiece.GetComponent<PuzzlePieceView>().partnerSlot;
			slot.GetComponent<PuzzleSlotView>().setHintEnabled( true );
		}

		public void Update() {
		}

		/// <summary>
		/// suspendTime holds the real time at which the application was paused, used on resume to
		/// measure the absence.
		/// </summary>
		private float suspendTime;
		private bool _backButtonClicked;
		/// <summary>
		/// Set once by ReturnToMenu and never cleared; later sound and payout calls only log an
		/// error when it is set.
		/// </summary>
		private bool _ceaseAllActivities;
		public bool CeaseAllActivities { get { return _ceaseAllActivities; } }
		/// <summary>
		/// Runs at most once per view. A finished puzzle logs its time and waits for the removable
		/// pieces to be moved back before fading to the menu; an unfinished one logs an abort and
		/// fades at once. GameBoardCamera.Clear runs immediately, before either fade completes.
		/// </summary>
		public void ReturnToMenu(IEventDispatcher crossContextDispatcher) {
			if(_backButtonClicked) { return; }
			_backButtonClicked = true;
			_ceaseAllActivities = true;
				SoundEventData.Play("click");

				if(puzzle.PuzzleFinished()) {
					var logItems = new System.Collections.Generic.Dictionary<string, string>();
					logItems.Add("time", Time.timeSinceLevelLoad.ToString());
					Analytics.LogEventWithParameters("Puzzle finished ("+puzzle.ID+")", logItems);

					//remove ceremony removables

					MoveRemovablePieces(false, () => {
						TransitionToLoadingScreen(crossContextDispatcher);
					});
				} else {
					var logItems = new System.Collections.Generic.Dictionary<string, string>();
					logItems.Add("time", Time.timeSinceLevelLoad.ToString());
					Analytics.LogEventWithParameters("Puzzle aborted ("+puzzle.ID+")", logItems);
					TransitionToLoadingScreen(crossContextDispatcher);
				}

			GameBoardCamera.Clear();
		}
		
		/// <summary>
		/// Unity calls this on pause and resume. After a real-time absence longer than the
		/// PlayerPrefs threshold, the start screen is reloaded, first clearing aquarium data when
		/// the SaveOceanKey flag is false. A missing threshold reads as 0, and bool.Parse throws
		/// unless the stored string is "true" or "false".
		/// </summary>
		void OnApplicationPause (bool pause){
			if(pause)
			{
				//Started pausing remember the time
				suspendTime = Time.realtimeSinceStartup;
			}
			else
			{
				float pauseCheck = Time.realtimeSinceStartup - suspendTime;
				
				if(pauseCheck > PlayerPrefs.GetFloat("DurationSpendInSuspentionNeededToReturnToTitleScreen"))
				{
					if( !bool.Parse( PlayerPrefs.GetString( IntroUIController.SaveOceanKey ) ) ) {
						AquariumSpaw.instance.ClearData();
					}

					GameScene.MAIN.contextDispatcher.Dispatch(MainEvent.RELOAD_START_SCREEN);	
				}
			}
		}

		/// <summary>
		/// The intro result object created by DoIntro and destroyed by Clear; _resultSprite is set
		/// only when the intro used the fallback sprite instead of a prefab.
		/// </summary>
		private GameObject _result;
		private tk2dSprite _resultSprite;

		/// <summary>
		/// SHOW_GAME_MENU is dispatched only from the fade-in's completion callback, so the menu
		/// appears after the fade.
		/// </summary>
		private void TransitionToLoadingScreen(IEventDispatcher crossContextDispatcher) {
			var fadeIn = GameBoardCamera.uiFg.GetComponentInChildren<FadeInPlane>();
			fadeIn.FadeIn(() => {
				crossContextDispatcher.Dispatch(MainEvent.SHOW_GAME_MENU);
			});
		}
	}
}
