/*
 * Keeps aquarium progress in memory and in PlayerPrefs: one EndPuzzleSpawnInfo per puzzle, a list
 * of fish ids, and the last ship and sub positions. A singleton, found in the scene or created on
 * first access, builds six puzzle entries once aquarium.camera exists and then loads saved flags.
 * When the board reports PUZZLE_COMPLETE, that puzzle is marked to spawn and to be looked at, and
 * the aquaButton sprite starts pulsing. Callers read spawn and look data through the getters and
 * mark a shown spawn with SetSpawned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;


/// <summary>
/// Holds one puzzle's spawn record; only shouldDeploy is written to prefs, while hasDeployed and
/// lookOntoThis last for the session.
/// </summary>
[Serializable]
public class EndPuzzleSpawnInfo
{
    public string id;
    public bool shouldDeploy;
    public bool hasDeployed;

	public bool lookOntoThis;
	public Vector3 LookPos;
	public Vector2 LookVelocity;
    public float durationOfVelocity = 1f;
    /// <summary>
    /// Only the orca entry sets a delay; every other entry keeps 0 here, and keeps
    /// durationOfVelocity 1 unless GO sets it.
    /// </summary>
    public float lookDelay;
}

namespace com.eltetro
{
    public class AquariumSpaw : MonoBehaviour
    {
        public const string PuzzleReef = "reef";
        public const string PuzzleHerring = "herring";
        public const string PuzzleOrca = "orca";
        public const string PuzzleBoat = "boat";
        public const string PuzzleSub = "submarine";
        public const string PuzzleOctopus = "octopus";

        /// <summary>
        /// True when Init finds the "started" key left by an earlier Init; the first Init only
        /// writes and saves the key, leaving this false.
        /// </summary>
        public bool started;

        private static AquariumSpaw _instance;
        public Transform fingerCam;
        /// <summary>
        /// Static and set on quit, so from then on instance returns null instead of finding or
        /// creating an object during teardown.
        /// </summary>
        private static bool IsShuttingDown = false;

        public Vector3 OriginalCameraPos = Vector3.zero;
        /// <summary>
        /// These (-1,-1,-1) defaults hold only until a load with SaveOcean on, which reads missing
        /// keys as 0 and so gives (0,0,0) before any save.
        /// </summary>
        public Vector3 LastSubPosition = new Vector3(-1f, -1f, -1f);
        public Vector3 LastShipPosition = new Vector3(-1f, -1f, -1f);
        /// <summary>
        /// Starts empty; Init and RegisterForInputmanager call GO while it stays empty, and GO adds
        /// six entries once aquarium.camera exists.
        /// </summary>
        public List<EndPuzzleSpawnInfo> puzzleData = new List<EndPuzzleSpawnInfo>(5);
        public bool ForcePuzzleTrayOpen = true;

        /// <summary>
        /// An instance already in the scene is used as found, without Init; only a newly created
        /// one on the "AquariumSpawn" object is kept across scene loads and initialised.
        /// </summary>
        public static AquariumSpaw instance
        {
            get
            {
                if (IsShuttingDown)
                {
                    return null;
                }

                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(AquariumSpaw)) as AquariumSpaw;

                    if (_instance == null)
                    {
                        _instance = new GameObject("AquariumSpawn").AddComponent<AquariumSpaw>();

                        DontDestroyOnLoad(_instance.gameObject);

                        _instance.Init();
                    }
                }
                return _instance;
            }
        }


        #region APPLICATION EVENTS
        void OnApplicationQuit()
        {
            SaveDataIntoPrefs();
            IsShuttingDown = true;
        }
        #endregion


        #region GLOBAL CONTROL
        /// <summary>
        /// Sets started from the "started" key, then builds puzzle data if none exists yet.
        /// </summary>
        public void Init()
        {
            if (PlayerPrefs.HasKey("started"))
            {
                started = true;
            }
            else
            {
                PlayerPrefs.SetInt("started", 1);
                PlayerPrefs.Save();
            }
            if (puzzleData.Count < 1)
			    GO();
        }

        /// <summary>
        /// Each parses a string pref with bool.Parse, so the stored text must read True or False;
        /// SaveOcean also gates loading and saving progress.
        /// </summary>
        public bool PlayVoiceOvers { get { return bool.Parse(PlayerPrefs.GetString("PlayerVoiceOver")); } }
        public bool PlayMusic { get { return bool.Parse(PlayerPrefs.GetString("PlayMusic")); } }
        public bool ShowFactBubbles { get { return bool.Parse(PlayerPrefs.GetString("ShowFacts")); } }
        public bool SaveOcean { get { return bool.Parse(PlayerPrefs.GetString("SaveOcean")); } }
        #endregion

        #region INTROS
        /// <summary>
        /// Intro flags last for the session only and are never saved; an id that was never flagged
        /// reads as not played.
        /// </summary>
        readonly Dictionary<string, bool> _introPlayed = new Dictionary<string, bool>();

        public bool WasIntroPlayed(string puzzleID)
        {
            if (!_introPlayed.ContainsKey(puzzleID)) return false;
            return _introPlayed[puzzleID];
        }

        public void FlagIntroPlayed(string puzzleID)
        {
            _introPlayed[puzzleID] = true;
        }
        #endregion

        /// <summary>
        /// Saved as one comma-joined string: ids a and b are stored as ",a,b", and loading drops
        /// the empty leading piece.
        /// </summary>
        public readonly List<string> FishCollection = new List<string>();

        /// <summary>
        /// Holds the scene's InputManagers; refilled on each level load, or on registration when
        /// empty.
        /// </summary>
        List<InputManager> iManager = new List<InputManager>();
        private bool hasLoaded;

        private void CollectInputManagers()
        {
            InputManager[] _iManager = FindObjectsOfType(typeof(InputManager)) as InputManager[];
            iManager.Clear();
            iManager.AddRange(_iManager);
        }

        /// <summary>
        /// Refreshes the manager cache, and subscribes OnPuzzleComplete only when the board and its
        /// dispatcher exist.
        /// </summary>
        public void OnLevelWasLoaded()
        {
            CollectInputManagers();
            if (GameScene.BOARD != null && GameScene.BOARD.contextDispatcher != null)
                GameScene.BOARD.contextDispatcher.AddListener(GameBoardEvent.PUZZLE_COMPLETE, OnPuzzleComplete);
        }

        /// <summary>
        /// Passes the item to every cached InputManager, filling the cache first if empty and
        /// building puzzle data if still missing; when no managers are found, the item goes
        /// nowhere.
        /// </summary>
        public void RegisterForInputmanager(InputItem iItem)
        {
            if (iManager.Count < 1)
            {
                CollectInputManagers();
            }
            if (puzzleData.Count < 1)
            {
                GO();
            }
            foreach (InputManager _manager in iManager)
            {
                _manager.AddInput(iItem);
            }
        }


		public void Save()
		{
			SaveDataIntoPrefs();
		}

        /// <summary>
        /// Writes 0 for each puzzle id and empties the fish list in memory and in prefs, even when
        /// SaveOcean is false. The load that follows reads ship and sub positions back unchanged,
        /// because ClearData leaves those keys as stored.
        /// </summary>
        public void ClearData()
        {
            foreach (EndPuzzleSpawnInfo info in puzzleData)
            {
                int _v = 0;
                PlayerPrefs.SetInt(info.id, _v);
                info.shouldDeploy = false;
            }
            FishCollection.Clear();
            PlayerPrefs.SetString("fishcollection", string.Empty);
            PlayerPrefs.Save();
            LoadDataFromPrefs();
        }

        void SaveDataIntoPrefs()
        {
            // Nothing is written unless SaveOcean is on; each puzzle id is stored as 1 or 0 from
            // shouldDeploy, and the positions as six float keys.
            if (!SaveOcean) return;
            foreach (EndPuzzleSpawnInfo info in puzzleData)
            {
                int _v = info.shouldDeploy ? 1 : 0;
                PlayerPrefs.SetInt(info.id, _v);
            }
            string _value = string.Empty;
            foreach (string _id in FishCollection)
            {
                _value += "," + _id;
            }
            PlayerPrefs.SetString("fishcollection", _value);

			PlayerPrefs.SetFloat("ShipX",LastShipPosition.x);
			PlayerPrefs.SetFloat("ShipY",LastShipPosition.y);
			PlayerPrefs.SetFloat("ShipZ",LastShipPosition.z);

			PlayerPrefs.SetFloat("SubX",LastSubPosition.x);
			PlayerPrefs.SetFloat("SubY",LastSubPosition.y);
			PlayerPrefs.SetFloat("SubZ",LastSubPosition.z);

            PlayerPrefs.Save();
        }

        void LoadDataFromPrefs()
        {
            if (!SaveOcean) return;
            hasLoaded = true;
            foreach (EndPuzzleSpawnInfo info in puzzleData)
            {
                int _v = 0;
                if (PlayerPrefs.HasKey(info.id))
                {
                    _v = PlayerPrefs.GetInt(info.id);
                }

                // A missing key, or any stored value other than 1, loads as false.
                info.shouldDeploy = _v == 1? true : false;
            }
            string _value = PlayerPrefs.GetString("fishcollection");
            string[] _ids = _value.Split(',');
            FishCollection.Clear();
            foreach (string _id in _ids)
            {
                if (_id != string.Empty)
                    FishCollection.Add(_id);
            }

			// GetFloat returns 0 for a missing key, so the positions load as (0,0,0) until a save
			// has happened.
			LastShipPosition.x = PlayerPrefs.GetFloat("ShipX");
			LastShipPosition.y = PlayerPrefs.GetFloat("ShipY");
			LastShipPosition.z = PlayerPrefs.GetFloat("ShipZ");

			LastSubPosition.x = PlayerPrefs.GetFloat("SubX");
			LastSubPosition.y = PlayerPrefs.GetFloat("SubY");
			LastSubPosition.z = PlayerPrefs.GetFloat("SubZ");
        }
 

        /// <summary>
        /// Builds the six entries only when aquarium.camera is in the scene, records its position
        /// as OriginalCameraPos, then loads saved flags.
        /// </summary>
        void GO()
        {
            GameObject obj = GameObject.Find("aquarium.camera");
            // Shared z for every LookPos below.
            float _x = - 2000;
            if (obj == null)
            {
                return;
            }
            //Store Original position;
            OriginalCameraPos = obj.transform.position;

            // Entry order matters: the look getters return the first entry that has lookOntoThis
            // set.
            for (int i = 0; i < 6; i++)
            {
                puzzleData.Add(new EndPuzzleSpawnInfo());
            }

            #region MAN WATCH THIS IMPORTANT : The pointsS ARE VERY SPECIFIC
            puzzleData[0].id = PuzzleOrca;
            puzzleData[0].LookPos = new Vector3(8700, 2100, _x);
            puzzleData[0].LookVelocity = new Vector2(-20, 0);
            puzzleData[0].durationOfVelocity = 4;
            puzzleData[0].lookDelay = 2.3f;


            puzzleData[1].id = PuzzleBoat;
            puzzleData[1].LookPos = new Vector3(2500, 4500, _x);
            puzzleData[1].LookVelocity = new Vector2(0, -30);

            puzzleData[2].id = PuzzleSub;
            puzzleData[2].LookPos = new Vector3(5500, 3500, _x);
            puzzleData[2].LookVelocity = new Vector2(0, -15);
            puzzleData[2].durationOfVelocity = 3;

            puzzleData[3].id = PuzzleReef;
            puzzleData[3].LookPos = new Vector3(-500, -700, _x);
            puzzleData[3].LookVelocity = new Vector2(0, 0);

            puzzleData[4].id = PuzzleHerring;
            puzzleData[4].LookPos = new Vector3(9500, 1900, _x);
            puzzleData[4].LookVelocity = new Vector2(0, 0);

            puzzleData[5].id = PuzzleOctopus;
            puzzleData[5].LookPos = new Vector3(-1700, -750, _x);
            puzzleData[5].LookVelocity = new Vector2(0, 0);

            #endregion
            LoadDataFromPrefs();
        }

        /// <summary>
        /// Like the other look getters, this returns the first entry with lookOntoThis set;
        /// SetShouldSpawn leaves at most one such entry, so they all describe the same puzzle. With
        /// none set, it returns 0.
        /// </summary>
        public float GetDurationOfLookingVelocity()
        {
            foreach (EndPuzzleSpawnInfo info in puzzleData)
            {
                if (info.lookOntoThis)
                    return info.durationOfVelocity;
            }
            return 0;
        }

        public bool GetShouldSpawn(string id)
        {
            foreach (EndPuzzleSpawnInfo info in puzzleData)
            {
                if (info.id.Equals(id))
                    return info.shouldDeploy;
            }
            return false;
        }

        /// <summary>
        /// True until SetSpawned runs for that id, whatever shouldDeploy holds, so a puzzle never
        /// completed still reads as new; an unknown id gives false.
        /// </summary>
        public bool GetNewSpawn(string id)
        {
            foreach (EndPuzzleSpawnInfo info in puzzleData)
            {
                if (info.id.Equals(id))
                    return !info.hasDeployed;
            }
            return false;
        }

        public bool IsThereAnyLookingRequired()
        {
            foreach (EndPuzzleSpawnInfo info in puzzleData)
            {
                if (info.lookOntoThis)
                    return true;
            }
            return false;
        }

        public Vector3 GetLookOntoPos()
        {
            foreach (EndPuzzleSpawnInfo info in puzzleData)
            {
                if (info.lookOntoThis)
                    return info.LookPos;
            }
            return Vector3.zero;
        }

        public float GetLookOntoPosDelay()
        {
            foreach (EndPuzzleSpawnInfo info in puzzleData)
            {
                if (info.lookOntoThis)
                    return info.lookDelay;
            }
            return 0;
        }

        /// <summary>
        /// Returns false for an unknown id or once the spawn is shown; otherwise it returns the
        /// entry's look flag.
        /// </summary>
        public bool GetLookOntoThis(string _id)
        {
            foreach (EndPuzzleSpawnInfo info in puzzleData)
            {
                if (info.id == _id)
                {
                    if (info.hasDeployed)
                    {
                        return false;
                    }
                    else
                    {
                        return info.lookOntoThis;
                    }
                }
            }
            return false;
        }

        public Vector2 GetLookOntoVel()
        {
            foreach (EndPuzzleSpawnInfo info in puzzleData)
            {
                if (info.lookOntoThis)
                    return info.LookVelocity;
            }
            return Vector2.zero;
        }

        /// <summary>
        /// For example, SetShouldSpawn("boat") sets boat to deploy, be looked at and not yet shown,
        /// and clears the look flag on the other five while keeping their shouldDeploy; an unknown
        /// id clears every look flag.
        /// </summary>
        public void SetShouldSpawn(string id)
        {
            foreach (EndPuzzleSpawnInfo info in puzzleData)
            {
                if (info.id.Equals(id))
                {
                    info.lookOntoThis = true;
                    info.shouldDeploy = true;
                    info.hasDeployed = false;
                }
                else
                {
                    info.lookOntoThis = false;
                }
            }
        }

        /// <summary>
        /// Clears all three flags for that id only; prefs change at the next save.
        /// </summary>
        public void ResetShouldSpawn(string id)
        {
            foreach (EndPuzzleSpawnInfo info in puzzleData)
            {
                if (info.id.Equals(id))
                {
                    info.lookOntoThis = false;
                    info.shouldDeploy = false;
                    info.hasDeployed = false;
                }
            }
        }

        /// <summary>
        /// Marks the spawn shown and stops looking at it; shouldDeploy stays set, so GetShouldSpawn
        /// still returns true.
        /// </summary>
        public void SetSpawned(string id)
        {
            foreach (EndPuzzleSpawnInfo info in puzzleData)
            {
                if (info.id.Equals(id))
                {
                    info.hasDeployed = true;
                    info.lookOntoThis = false;
                }
            }
        }

        private void OnPuzzleComplete(IEvent evt)
        {
            // A null event skips the marking, but the button still pulses.
            if (evt != null)
            {
                GameBoardEventData _data = evt.data as GameBoardEventData;
                print(_data.puzzleId);
                SetShouldSpawn(_data.puzzleId);
            }

            tk2dSprite _aquarium_button_id = GameObject.Find("aquaButton").GetComponent<tk2dSprite>();
        
            StartCoroutine(FlashButton(_aquarium_button_id));
        }

        /// <summary>
        /// Unsubscribes only if the board and its dispatcher still exist at disable time.
        /// </summary>
        public void OnDisable()
        {
            if (GameScene.BOARD != null && GameScene.BOARD.contextDispatcher != null)
                GameScene.BOARD.contextDispatcher.RemoveListener(GameBoardEvent.PUZZLE_COMPLETE, OnPuzzleComplete);
        }

        /// <summary>
        /// Waits 10 seconds before the first pulse.
        /// </summary>
        IEnumerator FlashButton(tk2dSprite sprite)
        {
            yield return new WaitForSeconds(10f);
            StartCoroutine(Flash(sprite, 1f, 1f, 0f));
        }

        /// <summary>
        /// Runs one half-pulse: it scales the sprite toward 1 + 0.25 × firstValue in a quarter of
        /// fadeDuration and eases the _OverrideTKColor float from firstValue to finalValue, then
        /// restarts itself with the two values swapped. Starting from FlashButton's (1, 1, 0), it
        /// grows to 1.25 while going from 1 to 0, then shrinks to 1 while going from 0 to 1, once
        /// per second each way.
        /// </summary>
        IEnumerator Flash(tk2dSprite sprite, float fadeDuration, float firstValue, float finalValue)
        {
            if (sprite == null)
            {
                yield break;              
            }

            GoTween tween = null;

            if (sprite != null)
            {
                tween = Go.to(sprite.transform, (fadeDuration / 4f), new GoTweenConfig().scale(Vector3.one + Vector3.one * 0.25f * firstValue));
            }
            

            float startTime = Time.timeSinceLevelLoad;
            while (Time.timeSinceLevelLoad - startTime < fadeDuration)
            {
                if (sprite == null) 
                {
                    break;
                }

                float progress = (Time.timeSinceLevelLoad - startTime) / fadeDuration;
                sprite.GetComponent<Renderer>().material.SetFloat("_OverrideTKColor", Mathf.SmoothStep(firstValue, finalValue, progress));
                yield return new WaitForEndOfFrame();
            }


            // The tracked tween and any others on the transform are removed, so the next
            // half-pulse starts its scale tween alone.
            if (tween != null) 
            {
                tween.destroy();
            }

            if (sprite != null) 
            {
                Go.killAllTweensWithTarget(sprite.transform);
            }

            // Keeps pulsing only while the loaded scene's name matches the board id and the sprite
            // still exists.
            if (Application.loadedLevelName == GameScene.BOARD.id && sprite != null)
                StartCoroutine(Flash(sprite, fadeDuration, finalValue, firstValue));
        }
    }
}
