/*
 * Builds, runs and tears down an underwater aquarium scene. On enable it loads fish textures,
 * places the aquarium camera according to screen aspect, spawns a fixed population plus any
 * content packs AquariumSpaw reports as due, and listens for boat payoff events. Every creature
 * goes through CreateAnimal, which picks a builder by which Fishes name list holds the name, joins
 * the result to a SchoolManager school and then trims that school to a per-name maximum. Update
 * advances the schools each frame and steers the currently controlled leader toward the pointer.
 * On disable, RescueFish writes the surviving animal names to
 * AquariumSpaw.instance.FishCollection, minus what CheckAdd will recreate anyway, and RestoreFish
 * replays that list on the next enable before loaded assets and spawned objects are released.
 */
namespace com.eltetro
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Assets.Blacksmith;
    using Assets.scripts;
    using Assets.scripts.game.view.aquarium;
    using Assets.scripts.util;

    using strange.extensions.dispatcher.eventdispatcher.api;
    using strange.extensions.mediation.impl;
    using SmoothMoves;

    using UnityEngine;

    using Hashtable = System.Collections.Hashtable;
    using Random = UnityEngine.Random;

    /// <summary>
    /// Lifecycle is one Awake followed by OnEnable/OnDisable pairs. The texture lists, materials,
    /// _destroyAssets and SchoolManager are built in OnEnable and torn down in OnDisable, so
    /// creation methods only work between the two calls.
    /// </summary>
    public class aquariumController : EventView                               
    {
       

        #region Constants

        /// <summary>
        /// Per-category caps returned by GetMaxAnimalCount for names with no explicit case.
        /// MaxJellyCount and MaxDeepCount also set how many copies CheckAdd spawns and how many
        /// RescueFish subtracts again, so those three places must stay in step.
        /// </summary>
        private const int MaxFishCount = 5;
        private const int MaxMammalCount = 2;
        private const int MaxDeepCount = 3;
        private const int MaxJellyCount = 3;
        /// <summary>
        /// Resource paths are relative to a Resources folder and loaded with Resources.Load: the
        /// standard sprite material, the depth-mask material for the submarine view cone, and the
        /// glow material used by textured deep fish.
        /// </summary>
        private const string Materialpath = "materials/transparentparticle2";
        private const string MaskPath = "materials/depthmask";
        private const string Materialglow = "materials/cheapglow";
        /// <summary>
        /// Kill height for smoke raised by over-water boat events; the boat's dramatic entrance
        /// also starts 1500 above it.
        /// </summary>
        private const float TopBound = 4000;
        /// <summary>
        /// Handed to the boat as its sea level, used as the boat's default x and y, and used as the
        /// shark's scatter distance once its intro ends.
        /// </summary>
        private const float SeaLevel = 2500;

        #endregion Constants

        #region Fields

        /// <summary>
        /// Prefabs assigned in the inspector. LargeSmoothDolphinPrefab is chosen instead of
        /// SmoothDolphinPrefab on screens near 3:2 or 16:9.
        /// </summary>
        public GameObject SmoothDolphinPrefab;
        public GameObject LargeSmoothDolphinPrefab;
        public GameObject SmoothAnglerPrefab;
        public GameObject SmoothTurtlePrefab;
        public GameObject SmoothPufferPrefab;
        public GameObject SmoothParrotfishPrefab;
        public GameObject SmoothSeahorsePrefab;
        public GameObject SmoothSealPrefab;
        public GameObject SmoothSharkPrefab;
        public GameObject SmoothViperPrefab; 
        public GameObject SmoothLanternPrefab;
        public GameObject SmoothDumboPrefab;
        public GameObject SmoothOrcaPrefab;
        public GameObject SmoothRay;

        private string _assetpathReefFish = "aquarium/reeffish";
        private string _assetpathFish = "aquarium/fish";
        private string _assetpathJellies = "aquarium/jellies";
        private string _assetpathDeep = "aquarium/deep";

        /// <summary>
        /// Filled by LoadTextures, searched by name through FindTexture, and unloaded then cleared
        /// in OnDisable.
        /// </summary>
        private List<Texture> _reefFishTextures;
        private List<Texture> _fishTextures;
        private List<Texture> _jellyTextures;
        private List<Texture> _deepTextureList;
       
        /// <summary>
        /// Looked up by the GameObject name "aquarium.camera" in OnEnable. It also carries the
        /// FingerCam used for scripted camera moves.
        /// </summary>
        private Camera _scrollCam;
        public PopUpSprites ReefToSpawn;
        public SchoolManager SchoolManager;

        [SerializeField]
        private AndroidBackButtonBehaviour backButton;

        /// <summary>
        /// Every plane, prefab instance and cloud the builders create is appended here and
        /// destroyed in OnDisable. A fresh list is made on each OnEnable.
        /// </summary>
        private List<GameObject> _destroyAssets;

        private Material _standardMaterial;
        private Material _glowMaterial;

        /// <summary>
        /// Live divers for each of the two spine diver prefabs. CreateDiverSpine keeps at most one
        /// entry per list, DiverKilledItself removes entries, and RescueFish saves one diver name
        /// per non-null entry.
        /// </summary>
        private List<IDiver> Divers1 = new List<IDiver>();
        private List<IDiver> Divers2 = new List<IDiver>();
        /// <summary>
        /// Assigned by Spawn when the submarine or boat content is created. OnDisable saves their
        /// positions, and OnBoatClickOriginal reads Boat for its facing direction.
        /// </summary>
        public GameObject SubMarine;
        public GameObject Boat;

        public GameObject SpineDiverPrefab;
        public GameObject SpineDiverPrefab2;

        /// <summary>
        /// Animal names that RescueFish never writes into the saved collection.
        /// </summary>
        private readonly string[] _skipNames = { "herring", "orca" };

        #endregion Fields

        #region EventView Handlers

        /// <summary>
        /// Runs once per component instance, before the first OnEnable. The scene must contain an
        /// object tagged "reef" that carries PopUpSprites, because ReefToSpawn is dereferenced
        /// unchecked from then on.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            AquariumSpaw.instance.Init();

            _standardMaterial = Resources.Load(Materialpath, typeof(Material)) as Material;
            _glowMaterial = Resources.Load(Materialglow, typeof(Material)) as Material;
            ReefToSpawn = GameObject.FindGameObjectWithTag("reef").GetComponent<PopUpSprites>();

        }

        /// <summary>
        /// Holds SwipeUpIndicator.Visible as it was before the orca intro hid the indicator.
        /// DolphinAfterJump restores that state once the dolphin has settled.
        /// </summary>
        private bool enableDolphinInteractionIndicatorAfterIntro;
        /// <summary>
        /// Octopus instance created on every enable and owned through _destroyAssets.
        /// SpawnOctopusAction only decides whether it plays its intro or is simply placed.
        /// </summary>
        private GameObject octInstance;
        public GameObject Octopus;
        /// <summary>
        /// Order matters here. The reef is shrunk first so AddReefContent can grow it.
        /// _destroyAssets, the textures and a new SchoolManager must exist before CheckAdd and
        /// RestoreFish create animals. Leaders and initial positions are chosen only after every
        /// animal has joined its school.
        /// </summary>
        public void OnEnable()
        {
            this.ReefToSpawn.InstantShrink();

            // Orthographic transparency sorting orders the transparent sprite planes by depth
            // along the view axis, not by distance to the camera.
            this._scrollCam = GameObject.Find("aquarium.camera").GetComponent<Camera>();
            _scrollCam.transparencySortMode = TransparencySortMode.Orthographic;
            _destroyAssets = new List<GameObject>();
            LoadTextures();

            this.SchoolManager = new SchoolManager();

            // Generate the main scene.
            _scrollCam.farClipPlane = 5000;

            // The camera z is fixed at -2000 whatever the aspect. With the far clip of 5000, the
            // view reaches to about z = 3000, which covers planes placed near z = 0.
            _scrollCam.transform.position = new Vector3(
                _scrollCam.transform.position.x, 
                _scrollCam.transform.position.y, 
                -2000);

            // Each screen shape is matched with a tolerance of 0.1. For example, 1136x640 gives
            // 1.775 and takes the 16:9 branch (x = -1400), 1280x1024 gives 1.25 and takes the 4:3
            // branch, and a 2.0 screen matches nothing and keeps the camera's scene x and y.
            float screenaspect = (float)(Screen.width) / (float)(Screen.height);

            if(Mathf.Abs(screenaspect - 1.5f) < 0.1f)
            {
                _scrollCam.transform.position = new Vector3(1900, 2766.755f, -2000); 
            }
            else if (Mathf.Abs(screenaspect - 1.33333333f) < 0.1f)
            {
                // On 4:3-like screens the camera keeps its scene x and y; only z is set.
                _scrollCam.transform.position = new Vector3(
                _scrollCam.transform.position.x, 
                _scrollCam.transform.position.y, 
                -2000);

            }
            else if (Mathf.Abs(screenaspect - 1.77777777f) < 0.1f) // 16:9 aspect ratio.
            {
                _scrollCam.transform.position = new Vector3(-1400, 2766.755f, -2000); 
            }


            // The octopus is placed off to the lower left whether or not the "octopus" content
            // spawns this time.
            octInstance = Instantiate(this.Octopus, new Vector3(-2300, -1465, -900), Quaternion.identity) as GameObject;
            _destroyAssets.Add(octInstance);

            // CheckAdd runs before RestoreFish, so the fixed population exists first. Restored
            // animals then go through CreateAnimal's caps, which may drop older school members.
            CheckAdd();
            RestoreFish();
            this.SchoolManager.PickRandomLeadersAll();
            this.SchoolManager.InitPositionAll();
            AddClouds();
            // CLICK and SMOKEOVERWATER share one handler. OnDisable removes the same method
            // groups, and those delegates compare equal by target and method, so the removal
            // matches these registrations.
            GameScene.MAIN.contextDispatcher.AddListener(BoatPayoffEvent.CLICK,OnBoatClicked);
            GameScene.MAIN.contextDispatcher.AddListener(BoatPayoffEvent.SMOKEOVERWATER,OnBoatClicked);
            GameScene.MAIN.contextDispatcher.AddListener(BoatPayoffEvent.SMOKEUNDERWATER, OnBoatClickedUNDER);
			GameScene.MAIN.contextDispatcher.AddListener(BoatPayoffEvent.UP, OnBoatUp);
        }

        private void OnBoatUp(IEvent evt)
        {
        }

        /// <summary>
        /// Smoke raised under water disappears at y = 2350, below SeaLevel (2500).
        /// </summary>
        private void OnBoatClickedUNDER(IEvent evt)
        {
            this.OnBoatClickOriginal(evt, 2350);
        }

        private void OnBoatClicked(IEvent evt)
        {
            this.OnBoatClickOriginal(evt, TopBound);
        }

        /// <summary>
        /// Spawns the payoff prefab carried in the event data at a random uniform scale between 0.2
        /// and 0.4. It is placed 250 above and 1 unit further along +z than the event's transform,
        /// and parented to this view. killHeight is handed to SmokeView as the y at which it is
        /// destroyed. The smoke is not added to _destroyAssets.
        /// </summary>
        private void OnBoatClickOriginal(IEvent evt, float killHeight)
        {
            var data = evt.data as PayoffEventData;
            var obj = Instantiate(data.prefab) as GameObject;
            var scale = UnityEngine.Random.RandomRange(0.2f, 0.4f); ;

            // The integer overload of Random.Range excludes its maximum, so the roll is 0 or 1.
            // For example, with dirRight 1 and a roll of 1, offset is -120, and Vector3.left *
            // -120 moves the smoke +120 along x.
            var offset = Mathf.RoundToInt(UnityEngine.Random.Range(0, 2)) * (-120f * Boat.GetComponent<Boat>().dirRight);

            obj.transform.localScale = new Vector3(scale, scale, scale);
            obj.transform.position = new Vector3(data.transform.position.x, data.transform.position.y, data.transform.position.z)
                                    + Vector3.forward * 1 + Vector3.up * 250 + Vector3.left * offset;
            obj.GetComponent<SmokeView>().destroyAtY = killHeight;
            obj.transform.parent = transform;
        }

        /// <summary>
        /// Forgets every tracked diver. The diver objects themselves stay in the scene, but a
        /// RescueFish run afterwards records no divers.
        /// </summary>
        public void ClearSpecialEntities()
        {
            for (int i = 0; i < Divers1.Count; i++)
            {
                IDiver tmp = Divers1[i];
            }
            Divers1.Clear();

            for (int i = 0; i < Divers2.Count; i++)
            {
                IDiver tmp = Divers2[i];
            }
            Divers2.Clear();
        }

        #endregion EventView Handlers

        #region Load and Generate Methods

        private void LoadTextures()
        {
            if (RetinaUtil.IsHD() && !_assetpathReefFish.EndsWith("@2x"))
            {
                _assetpathReefFish += "@2x";
                _assetpathFish += "@2x";
                _assetpathJellies += "@2x";
                _assetpathDeep += "@2x";
            }

            // Each element is a Texture because of the type filter passed to LoadAll, so the casts
            // below hold.
            var textures = Resources.LoadAll(_assetpathReefFish, typeof(Texture));
            _reefFishTextures = new List<Texture>();
            foreach(var tex in textures)
            {
                _reefFishTextures.Add((Texture)tex);
            }

            textures = Resources.LoadAll(_assetpathFish, typeof(Texture));
            _fishTextures = new List<Texture>();
            foreach(var tex in textures)
            {
                _fishTextures.Add((Texture)tex);
            }

            textures = Resources.LoadAll(_assetpathJellies, typeof(Texture));
            _jellyTextures = new List<Texture>();
            foreach(var tex in textures)
            {
                _jellyTextures.Add((Texture)tex);
            }

            textures = Resources.LoadAll(_assetpathDeep, typeof(Texture));
            _deepTextureList = new List<Texture>();
            foreach(var tex in textures)
            {
                _deepTextureList.Add((Texture)tex);
            }
        }

        /// <summary>
        /// Waits camDelay seconds when it is positive, then starts a FingerCam move with the given
        /// velocity and duration. CheckAdd snaps the camera to the same position first, so this
        /// coroutine only adds the motion.
        /// </summary>
        private IEnumerator CameraTrackingShot(FingerCam cam,  Vector3 position,
                                               Vector2 velocity, float duration, float camDelay)
        {
            if(camDelay > 0)
                yield return new WaitForSeconds(camDelay);
            
            cam.ForceMoveTo(position,velocity,duration);
        }

        /// <summary>
        /// Creates the fixed population on every enable: two each of six reef species (12), 15
        /// herring, MaxJellyCount per jelly name, MaxDeepCount per textured deep name and one
        /// Dumbo. It then spawns each named content pack AquariumSpaw says is due. RescueFish
        /// subtracts exactly these counts so the saved list does not double them.
        /// </summary>
        private void CheckAdd()
        {
            var fingerCamScript = this._scrollCam.GetComponent<FingerCam>();

            if(AquariumSpaw.instance.IsThereAnyLookingRequired())
            {
                // When AquariumSpaw asks for a look at some content, the camera first jumps there
                // with zero velocity and zero duration; the coroutine below then drives the
                // tracking move.
                fingerCamScript.ForceMoveTo(AquariumSpaw.instance.GetLookOntoPos(), UnityEngine.Vector2.zero, 0);
                StartCoroutine(this.CameraTrackingShot(fingerCamScript,AquariumSpaw.instance.GetLookOntoPos(),AquariumSpaw.instance.GetLookOntoVel(), AquariumSpaw.instance.GetDurationOfLookingVelocity(),AquariumSpaw.instance.GetLookOntoPosDelay()));
            }

            // Content packs are checked in this order, so the octopus is handled last.
            string[] names = { "herring", "reef", "orca", "submarine", "boat", "octopus" };

            // yStart only feeds the delay arguments of PopUpAnimal. It becomes 5 instead of 2 when
            // the reef is the content being looked at.
            var yStart = 2.0f;

            if(AquariumSpaw.instance.GetLookOntoThis("reef")) {
                yStart = 5.0f;
            }

            StartCoroutine(PopUpAnimal(this.CreateAnimal(Fishes.Butterfly1), yStart,yStart));
            StartCoroutine(PopUpAnimal(this.CreateAnimal(Fishes.Butterfly1), yStart,yStart));
            StartCoroutine(PopUpAnimal(this.CreateAnimal(Fishes.Angel4), yStart+1,yStart+1));
            StartCoroutine(PopUpAnimal(this.CreateAnimal(Fishes.Angel4), yStart+1,yStart+1));
            StartCoroutine(PopUpAnimal(this.CreateAnimal(Fishes.Butterfly3), yStart+2,yStart+2));
            StartCoroutine(PopUpAnimal(this.CreateAnimal(Fishes.Butterfly3), yStart+2,yStart+2));
            StartCoroutine(PopUpAnimal(this.CreateAnimal(Fishes.Butterfly4), yStart+3,yStart+3));
            StartCoroutine(PopUpAnimal(this.CreateAnimal(Fishes.Butterfly4), yStart+3,yStart+3));
            StartCoroutine(PopUpAnimal(this.CreateAnimal(Fishes.Angel3), yStart+4,yStart+4));
            StartCoroutine(PopUpAnimal(this.CreateAnimal(Fishes.Angel3), yStart+4,yStart+4));
            StartCoroutine(PopUpAnimal(this.CreateAnimal(Fishes.Butterfly5), yStart+5,yStart+5));
            StartCoroutine(PopUpAnimal(this.CreateAnimal(Fishes.Butterfly5), yStart+5,yStart+5));

            // Three passes of five give the 15 herring that RescueFish removes again.
            for (int i = 0; i < 3; i++)
            {
                StartCoroutine(PopUpAnimal(CreateAnimal(Fishes.Herring), yStart, yStart));
                StartCoroutine(PopUpAnimal(CreateAnimal(Fishes.Herring), yStart + 1, yStart + 1));
                StartCoroutine(PopUpAnimal(CreateAnimal(Fishes.Herring), yStart + 2, yStart + 2));
                StartCoroutine(PopUpAnimal(CreateAnimal(Fishes.Herring), yStart + 3, yStart + 3));
                StartCoroutine(PopUpAnimal(CreateAnimal(Fishes.Herring), yStart + 4, yStart + 4));
            }

            foreach (string aName in Fishes.JellyNames)
            {
                for (int i = 0, len = MaxJellyCount; i < len; i++)
                { CreateAnimal(aName); }
            }

            // Names also listed in SmoothDeepNames are skipped here. Dumbo is added once just
            // after the loop, and CreateAnimal sends such names to CreateSmoothDeepFish.
            foreach (string aName in Fishes.DeepNames)
            {
                if (Fishes.SmoothDeepNames.Contains(aName))
                    continue;
                for (int i = 0, len=MaxDeepCount; i < len; i++)
                { CreateAnimal(aName); }
            }

            CreateAnimal(Fishes.Dumbo);

            // Spawn marks each id as spawned through AquariumSpaw once its content is created.
            foreach (string name in names)
            {
                if (AquariumSpaw.instance.GetShouldSpawn(name))
                {
                    Spawn(name);
                }
            }
        }

        /// <summary>
        /// Builds one content pack by id and then reports it spawned. An id with no matching case
        /// still reaches SetSpawned.
        /// </summary>
        private void Spawn(string id)
        {
            switch (id)
            {
                case "orca":
                    AddOrcaContent();
					break;
                case "boat":
                    // Boat and SubMarine keep references so they can be hidden, saved and used by
                    // the boat event handlers.
                    this.Boat = this.CreateBoat();
					break;
                case "submarine":
                    this.SubMarine = AddSubContent();
					break;
                case "reef":
                    AddReefContent();
					break;
                case "herring":
                    AddHerringContent();
					break;
                case "octopus":
                    // Started by method name, passing the look-onto flag as the single argument.
                    // Renaming SpawnOctopusAction would stop this call from finding it, and the
                    // compiler would not flag it.
                    StartCoroutine("SpawnOctopusAction", AquariumSpaw.instance.GetLookOntoThis("octopus"));
					break;
			}

            AquariumSpaw.instance.SetSpawned(id);
        }

        /// <summary>
        /// Waits until the end of the current frame before touching the Octopus component. It then
        /// plays the intro when the octopus is being looked at, or places it directly otherwise.
        /// </summary>
        private IEnumerator SpawnOctopusAction(bool doIntro)
        {
            yield return new WaitForEndOfFrame();
            if (this.octInstance != null)
            {
                var octopusComponent = this.octInstance.GetComponent<Octopus>();
                if (doIntro)
                {
                    octopusComponent.DoINTRO();
                }
                else
                {
                    octopusComponent.PlaceAndSkipIntro();
                }
            }
        }

        /// <summary>
        /// Waits one frame, then turns the animal's renderer on. A null go, which CreateAnimal
        /// returns for unknown names, would fail at GetComponent.
        /// </summary>
        private IEnumerator PopUpAnimal(GameObject go, float minDelay, float maxDelay)
        {
            yield return null;
            go.GetComponent<Renderer>().enabled = true;
        }

        /// <summary>
        /// Adds six reef animals, then grows the reef sprites: animated when the reef is being
        /// looked at, instantly otherwise.
        /// </summary>
        private void AddReefContent()
        {
            var l = new List<GameObject>
                    {
                        CreateAnimal(Fishes.Turtle), 
                        CreateAnimal(Fishes.Parrotfish), 
                        CreateAnimal(Fishes.Puffer), 
                        CreateAnimal(Fishes.Butterfly1), 
                        CreateAnimal(Fishes.Angel4), 
                        CreateAnimal(Fishes.Lion),
                    };

            // The delay window moves by 1.5 per animal: (1,3), (2.5,4.5), (4,6) and so on up to
            // (8.5,10.5) for the sixth.
            float delay = 0;
            foreach (GameObject go in l)
            {
                StartCoroutine(PopUpAnimal(go, 1 + delay, 3 + delay));
                delay += 1.5f;
            }

            if(AquariumSpaw.instance.GetLookOntoThis("reef"))
            {
                this.ReefToSpawn.Grow();
            }
            else
            {
                this.ReefToSpawn.InstantGrow();
            }
        }

        public void HideReef()
        {
            this.ReefToSpawn.Shrink();
        }

        /// <summary>
        /// Adds the shark, 15 herring, a barracuda and three deep fish. When herring is the content
        /// being looked at, the shark swims in from x = 11800 to 10000 at max speed 200, ending in
        /// FinalizeShark. The herring start in a cluster with their choice engine blocked and drift
        /// toward a target cluster.
        /// </summary>
        private void AddHerringContent()
        {
            var shark = CreateAnimal(Fishes.Shark);

            if(AquariumSpaw.instance.GetLookOntoThis("herring")){
                var fish = shark.GetComponent<Fish>();
                shark.transform.position = new Vector3(11800,1400,0);
                fish.DoIntro(new Vector3(10000,1400,0),this.FinalizeShark);
                fish.SetMaxV(200);
            }

            // Matches the 15 herring RescueFish subtracts when this pack is still due to spawn.
            const int maxHerringCount = 15;
            var brainlessHerring = new List<Fish>(maxHerringCount);
            for (int i = 0; i < maxHerringCount; i++)
            {
                var herring = CreateAnimal(Fishes.Herring);

                if (AquariumSpaw.instance.GetLookOntoThis("herring"))
                {
                    // The integer ranges exclude their maxima, so start x falls in 7750–7849 and y
                    // in 600–1599. Target x falls in 9100–9799 and y in 900–1699.
                    herring.transform.position = new Vector3( 7800 + UnityEngine.Random.Range(-50, 50), 1100 + UnityEngine.Random.Range(-500, 500), 0);
                    var fish = herring.GetComponent<Fish>();
                    brainlessHerring.Add(fish);
                    fish.SetTarget(new UnityEngine.Vector3( 9300 + UnityEngine.Random.Range(-200, 500), 1300 + UnityEngine.Random.Range(-400, 400), 0));
                    // Keeps the scripted start position and target; with the choice engine
                    // blocked, the fish will not pick its own goal until released below.
                    fish.GetRandomPosOnStart = false;
                    fish.BlockChoiceEngine = true;
                }
            }

            if(AquariumSpaw.instance.GetLookOntoThis("herring"))
            {
                // The lambda captures brainlessHerring and unblocks every intro herring after 4
                // seconds. The list is empty when there was no intro.
                StartCoroutine(CoroutineUtil.WaitThenCallback(4, () => {
                    foreach(var fish in brainlessHerring)
                        fish.BlockChoiceEngine = false;
                    }));
            }

            CreateAnimal(Fishes.Barracuda);
            CreateAnimal(Fishes.Viper);
            CreateAnimal(Fishes.Lantern);
            CreateAnimal(Fishes.Angler);
        }

        /// <summary>
        /// Adds one dolphin and one orca. When orca is being looked at, the dolphin is moved to
        /// (11100, 1800), the swipe indicator's current visibility is saved and the indicator
        /// hidden, and the scripted intro starts one frame-end later.
        /// </summary>
        private void AddOrcaContent()
        {
            var dol=       CreateAnimal(Fishes.Dolphin);
            if (AquariumSpaw.instance.GetLookOntoThis("orca"))
            {
                dol.transform.position = new Vector3(11100, 1800, 0);
                this.enableDolphinInteractionIndicatorAfterIntro = SwipeUpIndicator.Visible;
                SwipeUpIndicator.Hide = true;
                StartCoroutine(this.FinalizeOrcaContent(dol));
            }

            var orca =     CreateAnimal(Fishes.Orca);
        }

        /// <summary>
        /// Waits for the end of the frame, then sends the dolphin on its intro to (8750, 2400) at
        /// max speed 150. The chain continues with FinalizeJumpDolphin.
        /// </summary>
        private IEnumerator FinalizeOrcaContent(GameObject dolphin)
        {
            yield return new WaitForEndOfFrame();

            dolphin.GetComponent<SmoothDolphin>().DoIntro(new Vector3(8750,2400,0),this.FinalizeJumpDolphin);
            dolphin.GetComponent<SmoothDolphin>().SetMaxV(150);
        }


        private GameObject AddSubContent()
        {
            return CreateSub();
        }

        /// <summary>
        /// Builds the submarine as a sprite plane 1000 wide, with height taken from the texture's
        /// aspect; a 512x256 texture gives 1000x500. Collider, movement bounds, trigger physics,
        /// input, the view cone and the light are attached to it. Only the outer plane goes into
        /// _destroyAssets; the view cone and light are its children and are destroyed with it.
        /// </summary>
        private GameObject CreateSub()
        {
            // Sub:
            var path = "aquarium/submarine/newSub";
            path = RetinaUtil.IsHD() ? path.Replace("/submarine/", "/submarine@2x/") : path;

            var text = Resources.Load(path, typeof(Texture)) as Texture;

            // the submarine's sprite faces the other way,
            // so it is mirrored horizontally
            var aspect = (float)text.height / (float)text.width;
            var size = 1000.0f;
            var plane = MeshTools.makePlane(size, size * aspect, 1, 1);
            plane.transform.parent = transform;
            plane.GetComponent<Renderer>().material = _standardMaterial;
            plane.GetComponent<Renderer>().material.mainTexture = text;
            plane.GetComponent<Renderer>().material.mainTextureScale = 
                new Vector2(-plane.GetComponent<Renderer>().material.mainTextureScale.x,
                            plane.GetComponent<Renderer>().material.mainTextureScale.y);

            var box = plane.AddComponent<BoxCollider>();
            // The hit box is widened by 100 and heightened by 200 so taps near the hull count, and
            // it is 1000 deep.
            box.size = new Vector3(box.size.x + 100, box.size.y + 200, 1000);

            var subMovementScript = plane.AddComponent<SubMove>();
            subMovementScript.minX = Boundaries.Instance.SubmarineBounds.MinX;
            subMovementScript.maxX = Boundaries.Instance.SubmarineBounds.MaxX;
            subMovementScript.minY = Boundaries.Instance.SubmarineBounds.MinY;
            subMovementScript.maxY = Boundaries.Instance.SubmarineBounds.MaxY;
            // Start position priority: the intro drop from (5000, 3500) with sound; then the last
            // saved position, unless it equals the sentinel (-1,-1,-1); then the default (5000,
            // 1000).
            if (AquariumSpaw.instance.GetLookOntoThis("submarine"))

            {
                SoundSubmarine.PlaySound("skyfall");
                plane.transform.position = new Vector3(5000, 3500, 0);
            }
            else if (AquariumSpaw.instance.LastSubPosition != 
                    new Vector3(-1,-1,-1))
            {
                plane.transform.position = AquariumSpaw.instance.LastSubPosition;
            }
            else
            {
                plane.transform.position = new Vector3(5000, 1000, 0);
            }

            // Unity reports trigger overlaps only when a Rigidbody is involved, so the trigger
            // collider gets a kinematic-free but gravity-less body.
            var rb = plane.AddComponent<Rigidbody>();
            rb.useGravity = false;

            var wave = plane.AddComponent<WaveTrigger>();
            wave.AlwaysTrigger = true;
            var col = plane.GetComponent<Collider>();
            col.isTrigger = true;


            plane.layer = LayerMask.NameToLayer("aquarium");

            var idetectable = plane.AddComponent<InputDetectable>();
            // Press and release on the submarine go to its SubMove component, which handles the
            // drag.
            idetectable.dispatcher.AddListener(InputEvent.DOWN, subMovementScript.Clicked);
            idetectable.dispatcher.AddListener(InputEvent.RELEASE, subMovementScript.Release);

            // Inner
            var innerplane = MeshTools.makePlane(size*2, size * aspect*4, 1, 1);
            innerplane.transform.parent = plane.transform;
            innerplane.transform.position = plane.transform.position + plane.transform.right * -1000 + Vector3.back * 500;
            var path2 = "aquarium/submarine/viewcone";
            path2 = RetinaUtil.IsHD() ? path2.Replace("/submarine/", "/submarine@2x/") : path2;
            var text2 = Resources.Load(path2, typeof(Texture)) as Texture;
            
            var mat = Resources.Load(MaskPath, typeof(Material)) as Material;
            innerplane.GetComponent<Renderer>().material = mat;
            innerplane.GetComponent<Renderer>().material.mainTexture = text2;
            innerplane.layer = LayerMask.NameToLayer("aquarium");

            plane.AddComponent<Wind>();

            var lightPrefab = GameObject.Instantiate(Resources.Load("aquarium/sublight") as GameObject) as GameObject;
            // Light needs to be OUTSIDE of viewcone, renderqueue would suffer
            lightPrefab.transform.position = plane.transform.position + Vector3.forward;
            lightPrefab.transform.parent = plane.transform;
            // The light's renderer starts hidden; the LightSubmarine component on the hull
            // receives it as its glow.
            lightPrefab.transform.GetComponentInChildren<Renderer>().enabled = false;
            plane.GetComponent<LightSubmarine>().glow = lightPrefab;

            _destroyAssets.Add(plane);

            return plane;
        }

        /// <summary>
        /// Shrinks the submarine away and deactivates it, without destroying it. OnDisable still
        /// saves its position afterwards because the reference is not null.
        /// </summary>
        public void HideSub()
        {
            if (this.SubMarine != null)
            {
                this.PopOut(this.SubMarine);
            }
        }

        /// <summary>
        /// Builds one jelly as a textured plane 100 wide, subdivided 6x6, which matches the VertHor
        /// and VertVert values given to AquariumJelly. It is placed at random within the jelly
        /// bounds, which replaces the first position set below. Returns null and logs an error when
        /// no jelly texture has that name.
        /// </summary>
        public GameObject CreateJelly(string jellyName)
        {
            var texture = this.FindTexture(_jellyTextures, jellyName);
            if (texture == null)
            {
                Debug.LogError("Cannot find mammal with name '" + jellyName + "'");
                return null;
            }

            var aspect = (float)texture.height / (float)texture.width;

            var size = 100.0f;
            var HDMultiplier = 6;
            var plane = MeshTools.makePlane(size, aspect * size, HDMultiplier, HDMultiplier);
            plane.name = jellyName;
            plane.transform.parent = transform;
            plane.GetComponent<Renderer>().material = _standardMaterial;
            plane.GetComponent<Renderer>().material.mainTexture = texture;
            plane.transform.position = new Vector3((3000 * UnityEngine.Random.Range(0.0f, 1.0f) + 2800) * 2, 
                                                   (-2000 - UnityEngine.Random.Range(0.0f, 2000)) * 2, -50);


            var col = plane.AddComponent<BoxCollider>();
            var fish = plane.AddComponent<AquariumJelly>();
            fish.VertHor = HDMultiplier;
            fish.VertVert = HDMultiplier;
            fish.HeadPos = 3;
            plane.layer = LayerMask.NameToLayer("aquarium");
            fish.MinX = Boundaries.Instance.JelliesBounds.MinX;
            fish.MaxX = Boundaries.Instance.JelliesBounds.MaxX;
            fish.MinY = Boundaries.Instance.JelliesBounds.MinY;
            fish.MaxY = Boundaries.Instance.JelliesBounds.MaxY;

            plane.transform.position = new Vector3(UnityEngine.Random.Range(fish.MinX, fish.MaxX),
                                                   UnityEngine.Random.Range(fish.MinY, fish.MaxY), 0);

            var idetectablefish = plane.AddComponent<InputDetectable>();
            idetectablefish.dispatcher.AddListener(InputEvent.DOWN, fish.Clicked);
            idetectablefish.dispatcher.AddListener(InputEvent.RELEASE, fish.Release);

            _destroyAssets.Add(plane);

            // Non-schooling names get a random suffix, for example "name" plus "0.4213", so each
            // animal lands in its own school. CreateAnimal later finds these schools with
            // StartsWith on the plain name.
            if (Fishes.NotSchooling.Contains(jellyName))
                jellyName += Convert.ToString(Random.value);

            // When AddToSchool reports false, a one-member school is created for the tag, with a
            // tile size of twice the plane width.
            if (!this.SchoolManager.AddToSchool(plane, jellyName))
                this.SchoolManager.MakeSchoolFromList(new[] { plane }, jellyName, size * 2);

            plane.AddComponent<VisibilityDeepObject>();

            return plane;
        }

        /// <summary>
        /// Linear search for the first texture whose name equals the given name, using
        /// case-sensitive ordinal comparison. Returns null when nothing matches or the list is
        /// empty.
        /// </summary>
        private Texture FindTexture(IEnumerable<Texture> textures, string name)
        {
            foreach(var texture in textures)
            {
                if(texture.name.Equals(name))
                    return texture;
            }
            return null;
        }

        /// <summary>
        /// Instantiates the prefab for a dolphin, seal, shark, orca or ray and adds its behaviour
        /// component. It then applies mammal bounds with per-species overrides, picks a random
        /// start inside them and joins a school with tile size 1200. Any other name logs a warning
        /// and returns null.
        /// </summary>
        private GameObject CreateSmoothMammal(string mammalName)
        {
            GameObject go = null;
            Fish fish = null;
            if (mammalName == Fishes.Dolphin)
            {
                // width / height
                bool largeDolphin = false;
                // Same aspect test as OnEnable: screens near 3:2 or 16:9 get the large dolphin,
                // and all others, including 4:3, get the standard one.
                float screenaspect = (float)(Screen.width) / (float)(Screen.height);

                if(Mathf.Abs(screenaspect - 1.5f) < 0.1f)
                {
                    largeDolphin = true;
                }
                else if (Mathf.Abs(screenaspect - 1.33333333f) < 0.1f)
                {
                    largeDolphin = false;
                }
                else if (Mathf.Abs(screenaspect - 1.77777777f) < 0.1f) // 16:9 aspect ratio.
                {
                    largeDolphin = true;
                }

                if (largeDolphin)
                {
                    go = Instantiate(LargeSmoothDolphinPrefab) as GameObject;
                }
                else
                {
                    go = Instantiate(SmoothDolphinPrefab) as GameObject;
                }
                var dol = go.AddComponent<SmoothDolphin>();
                // Dolphin and orca each get a breath level (2200 and 2300); the orca's value also
                // caps its MaxY further down.
                dol.BreathLevel = 2200;
                fish = dol;
            }
            else if (mammalName == Fishes.Seal)
            {
                go = Instantiate(SmoothSealPrefab) as GameObject;
                var seal = go.AddComponent<SmoothFish>();
                // A negative x in RecoverScale mirrors the sprite horizontally, which also applies
                // to the ray below.
                seal.RecoverScale = new Vector3(-0.8f, 0.8f, 0.8f);
                seal.IdleAnimation = "seal idle";
                seal.TapAnimation = "New Clip";
                fish = seal;
            }
            else if(mammalName == Fishes.Shark)
            {
                go = Instantiate(SmoothSharkPrefab) as GameObject;

                var shark = go.AddComponent<SmoothShark>();
                shark.DragEase = 0.03f;
                shark.IdleAnimation = "Idle";
                shark.TurnAnimation = "Turn";
                shark.TapAnimation = "Bite";
                var scatterScript = go.AddComponent<Assets.scripts.game.view.aquarium.FishScatter>();
                // Tapping the shark turns on its FishScatter, and releasing turns it off again.
                shark.ClickAction += () => { scatterScript.Enable(); };
                shark.ReleaseAction += () => { scatterScript.Disable(); };
                fish = shark;
            }
            else if(mammalName == Fishes.Orca)
            {
                go = Instantiate(this.SmoothOrcaPrefab) as GameObject;

                var orca = go.AddComponent<SmoothOrca>();
                orca.DragEase = 0.016f;
                orca.VMult *= 0.5f;
                orca.BreathLevel = 2300;
                orca.IdleAnimation = "SwimSlow";
                orca.TurnAnimation = "Turn";
                fish = orca;
            }
            else if(mammalName == Fishes.Ray)
            {
                go = Instantiate(SmoothRay) as GameObject;
                var ray = go.AddComponent<SmoothFish>();
                ray.IdleAnimation = "Idle";
                ray.RecoverScale = new Vector3(-1f, 1f, 1f);
                fish = ray;
            }
            else
            {
                Debug.LogWarning("Unknown SmoothMammal: " + mammalName);
                return null;
            }

            // The plain name is stored on the GameObject before any random suffix is added, so
            // RescueFish reads plain names back.
            go.name = mammalName;
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.layer = LayerMask.NameToLayer("aquarium");

            fish.MinX = Boundaries.Instance.MammalsBounds.MinX;
            fish.MaxX = Boundaries.Instance.MammalsBounds.MaxX;
            fish.MinY = Boundaries.Instance.MammalsBounds.MinY;
            fish.MaxY = Boundaries.Instance.MammalsBounds.MaxY;

            // Per-species bounds overrides: the dolphin may dive to the fish floor, the orca stays
            // below its breath level, the ray keeps to a band 1300 deep under the mammal ceiling
            // from the fish left edge, and the shark uses the fish left edge and ceiling.
            if (mammalName == Fishes.Dolphin)
            {
                fish.MinY = Boundaries.Instance.FishBounds.MinY;
            }
            if (mammalName == Fishes.Orca)
            {
                fish.MaxY = go.GetComponent<SmoothOrca>().BreathLevel;
            }
            if (mammalName == Fishes.Ray)
            {
                fish.MinX = Boundaries.Instance.FishBounds.MinX;
                fish.MinY = Boundaries.Instance.MammalsBounds.MaxY - 1300;
            }
            if (mammalName == Fishes.Shark)
            {
                fish.MinX = Boundaries.Instance.FishBounds.MinX;
                fish.MaxY = Boundaries.Instance.FishBounds.MaxY;
            }

            // The float overload of Random.Range includes both ends, so an animal can start
            // exactly on a bound.
            go.transform.position = new Vector3(UnityEngine.Random.Range(fish.MinX, fish.MaxX),
                                                UnityEngine.Random.Range(fish.MinY, fish.MaxY), 0);

            var tileSize = 1200.0f;

            if (Fishes.NotSchooling.Contains(mammalName))
                mammalName += Convert.ToString(Random.value);

            if (!this.SchoolManager.AddToSchool(go, mammalName))
                this.SchoolManager.MakeSchoolFromList(new[] { go }, mammalName, tileSize);

            _destroyAssets.Add(go);

            return go;
        }

        /// <summary>
        /// Intro callback for the shark. It ends the intro, and when FishScatter is present, sets
        /// its reach to SeaLevel and plays the bite animation once.
        /// </summary>
        private void FinalizeShark(GameObject shark)
        {
            if (shark.GetComponent<Fish>())
            {
                shark.GetComponent<Fish>().FinishIntro();
            }

            if (shark.GetComponent<Assets.scripts.game.view.aquarium.FishScatter>())
            {
                shark.GetComponent<Assets.scripts.game.view.aquarium.FishScatter>().ScatterDistance = SeaLevel;
                shark.GetComponent<SmoothFish>().PlayAnimation("Bite");
            }
        }

        /// <summary>
        /// Delays the dolphin's jump by 0.1 seconds after its intro ends.
        /// </summary>
        private void FinalizeJumpDolphin(GameObject dolphin)
        {
            this.StartCoroutine(this.DelayedFinalizeJumpDolphin(0.1f, dolphin));
        }

        private IEnumerator DelayedFinalizeJumpDolphin(float duration, GameObject dolphin)
        {
            yield return new WaitForSeconds(duration);
       
            if (dolphin.GetComponent<SmoothDolphin>())
            {
                var smoothDolphin = dolphin.GetComponent<SmoothDolphin>();

           
                smoothDolphin.StartJump(this.DolphinAfterJump);
            }
        }

        /// <summary>
        /// Ends the dolphin's intro and clears its target, then arms a one-shot action for after
        /// its next jump. That action holds the dolphin at (4500, 1700), removes itself, and shows
        /// the swipe indicator again only if it was visible before the orca intro.
        /// </summary>
        private void DolphinAfterJump(GameObject dolphin)
        {
            var smoothDolphin = dolphin.GetComponent<SmoothDolphin>();
            if (smoothDolphin)
            {
                smoothDolphin.FinishIntro(Vector3.zero);
                smoothDolphin.SetTarget(Vector3.zero);
                smoothDolphin.afterJumpAction = () =>
                {
                    smoothDolphin.stayPut = true;
                    smoothDolphin.afterJumpAction = null;
                    smoothDolphin.SetTarget(new Vector3(4500, 1700, 0));
                    SwipeUpIndicator.Hide = !this.enableDolphinInteractionIndicatorAfterIntro;
                };
            }
        }

        #endregion Load and Generate Methods

        #region Diver

        /// <summary>
        /// Registered on every diver through RegisterOnSuicide; removes the diver from whichever
        /// list holds it.
        /// </summary>
        public void DiverKilledItself(IDiver target)
        {
            if (Divers1.Contains(target))
            {
                Debug.Log("remove from diver 1");
                this.Divers1.Remove(target);
            }

            if (Divers2.Contains(target))
            {
                Debug.Log("remove from diver 2");
                this.Divers2.Remove(target);
            }
        }

        /// <summary>
        /// Instantiates a diver prefab at a random point inside the rect its IDiver script reports
        /// and appends it to the given list. The list holds at most one diver: with [A] present,
        /// adding B gives [A, B], then A is told to swim away and removed, leaving [B]. Divers are
        /// not added to _destroyAssets.
        /// </summary>
        public GameObject CreateDiverSpine(GameObject Prefab, ref List<IDiver> DiverList)
        {
            var diver = GameObject.Instantiate(Prefab) as GameObject;

            var script = diver.GetComponent<IDiver>();
            script.RegisterOnSuicide(this.DiverKilledItself);
            var bounds = script.GetBounds();

            diver.transform.position = new Vector3(
                UnityEngine.Random.Range(bounds.x, bounds.x + bounds.width),
                UnityEngine.Random.Range(bounds.y, bounds.y + bounds.height), 0);
            diver.layer = LayerMask.NameToLayer("aquarium");
            DiverList.Add(diver.GetComponent<IDiver>());

            if (DiverList.Count > 1)
            {
                var toDelete = DiverList.First();
                if (toDelete!=null)
                toDelete.SwimAway();
                DiverList.Remove(toDelete);
            }

            return diver;
        }

        /// <summary>
        /// Builds a diver as a textured plane 300 wide with 20 horizontal segments. It searches
        /// reef textures first and then general fish textures, uses mammal bounds and a DiverFish
        /// behaviour, and joins a school sized twice the width. Returns null when neither list has
        /// the texture.
        /// </summary>
        public GameObject CreateDiver(string diverName,
                                      bool specialDeepFish,
                                      string overlayTexture)
        {
            Debug.Log("DIVER!!!");
            var texture = FindTexture(_reefFishTextures, diverName);
            if(texture == null)
            {
                texture = FindTexture(_fishTextures, diverName);
                if(texture == null)
                {
                    Debug.LogError("Cannot find fish with name '" + diverName + "'");
                    return null;
                }
            }

            var aspect = (float)texture.height / (float)texture.width;

            var size = 120.00001f;
            var HDMultiplier = 4;

            size = 300.0f;
            HDMultiplier = 20;


            var plane = MeshTools.makePlane(size, size * aspect, HDMultiplier, 1);
            plane.name = diverName;
            plane.transform.parent = transform;
            plane.GetComponent<Renderer>().material = _standardMaterial;
            plane.GetComponent<Renderer>().material.mainTexture = texture;

            var col = plane.AddComponent<BoxCollider>();
            if (diverName == Fishes.Herring)
                col.size = col.size * 3;
  
            var fish = plane.AddComponent<DiverFish>();
            fish.MinX = Boundaries.Instance.MammalsBounds.MinX;
            fish.MaxX = Boundaries.Instance.MammalsBounds.MaxX;
            fish.MinY = Boundaries.Instance.MammalsBounds.MinY;
            fish.MaxY = Boundaries.Instance.MammalsBounds.MaxY;

            plane.transform.position = new Vector3(UnityEngine.Random.Range(fish.MinX, fish.MaxX),
                                                   UnityEngine.Random.Range(fish.MinY, fish.MaxY), 0);

            plane.layer = LayerMask.NameToLayer("aquarium");
            var idetectablefish = plane.AddComponent<InputDetectable>();
            idetectablefish.dispatcher.AddListener(InputEvent.DOWN, fish.Clicked);
            idetectablefish.dispatcher.AddListener(InputEvent.RELEASE, fish.Release);

            if (Fishes.NotSchooling.Contains(diverName))
                diverName += Convert.ToString(Random.value);

            if (!this.SchoolManager.AddToSchool(plane, diverName))
                this.SchoolManager.MakeSchoolFromList(new[] { plane }, diverName, size * 2);

            _destroyAssets.Add(plane);

            return plane;
        }

        #endregion

        /// <summary>
        /// Builds a plain sprite fish. The texture is searched in reef textures first, then general
        /// fish textures, and the plane size and segment count depend on the species. Bounds come
        /// from the deep, mammal or fish set, followed by a random start, input wiring and school
        /// registration. Returns null and logs when no texture matches.
        /// </summary>
        public GameObject CreateFish(string fishName,
                                     bool specialDeepFish,
                                     string overlayTexture)
        {
            var texture = FindTexture(_reefFishTextures, fishName);
            if(texture == null)
            {
                texture = FindTexture(_fishTextures, fishName);
                if(texture == null)
                {
                    Debug.LogError("Cannot find fish with name '" + fishName + "'");
                    return null;
                }
            }

            var aspect = (float)texture.height / (float)texture.width;

            var size = 120.00001f;
            var HDMultiplier = 4;
            
            // Width per species: about 120 by default, 240 for lion, 60 for clown, 72 with a
            // single segment for herring, and 300 with 20 segments for barracuda. A 128x64 herring
            // texture, for example, gives a 72x36 plane.
            if (fishName == Fishes.Lion)
            {
                size = 240.00002f;
            }
            else if (fishName == Fishes.Clown)
            {
                size = 60.000004f;
            }
            else if (fishName == Fishes.Herring)
            {
                size = 24 * 3;
                HDMultiplier = 1;
            }
            else if (fishName == Fishes.Barracuda)
            {
                size = 120.0f * 2.5f;
                HDMultiplier = 4 * 5;
            }
            
            var plane = MeshTools.makePlane(size, size * aspect, HDMultiplier, 1);
            plane.name = fishName;
            plane.transform.parent = transform;
            plane.GetComponent<Renderer>().material = _standardMaterial;
            plane.GetComponent<Renderer>().material.mainTexture = texture;

            var col = plane.AddComponent<BoxCollider>();
            // Herring colliders are tripled so the small fish are easier to tap.
            if (fishName == Fishes.Herring)
                col.size = col.size * 3;
  
            var fish = plane.AddComponent<Fish>();
            if (fishName == Fishes.Lion)
                fish.ContractFactor = new Vector3(1.2f, 0.8f, 1f);
            // Deep variants use the deep bounds and a dark tint. Below they always get a new
            // school and a following overlay plane. CreateAnimal passes false here.
            if(specialDeepFish)
            {
                fish.MinX = Boundaries.Instance.DeppfishBounds.MinX;
                fish.MaxX = Boundaries.Instance.DeppfishBounds.MaxX;
                fish.MinY = Boundaries.Instance.DeppfishBounds.MinY;
                fish.MaxY = Boundaries.Instance.DeppfishBounds.MaxY;
                plane.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(0.1f, 0.1f, 0.1f, 1));
            }
            else if (fishName == Fishes.Barracuda || fishName == Fishes.Herring)
            {
                fish.MinX = Boundaries.Instance.MammalsBounds.MinX;
                fish.MaxX = Boundaries.Instance.MammalsBounds.MaxX;
                fish.MinY = Boundaries.Instance.MammalsBounds.MinY;
                fish.MaxY = Boundaries.Instance.MammalsBounds.MaxY;
            }
            else
            {
                fish.MinX = Boundaries.Instance.FishBounds.MinX;
                fish.MaxX = Boundaries.Instance.FishBounds.MaxX;
                fish.MinY = Boundaries.Instance.FishBounds.MinY;
                fish.MaxY = Boundaries.Instance.FishBounds.MaxY;
            }

            plane.transform.position = new Vector3(UnityEngine.Random.Range(fish.MinX, fish.MaxX),
                                                   UnityEngine.Random.Range(fish.MinY, fish.MaxY), 0);

            plane.layer = LayerMask.NameToLayer("aquarium");

            var idetectablefish = plane.AddComponent<InputDetectable>();
            idetectablefish.dispatcher.AddListener(InputEvent.DOWN, fish.Clicked);
            idetectablefish.dispatcher.AddListener(InputEvent.RELEASE, fish.Release);

            if (Fishes.NotSchooling.Contains(fishName))
                fishName += Convert.ToString(Random.value);

            // Tripling happens after the plane is built, so it only widens the school tile: 72
            // becomes 216, and the tile is 432.
            if (fishName == Fishes.Herring)
            {
                size *= 3;
            }

            if (specialDeepFish)
                this.SchoolManager.MakeSchoolFromList(new[] { plane }, fishName, size * 2);
            else if (!this.SchoolManager.AddToSchool(plane, fishName))
                this.SchoolManager.MakeSchoolFromList(new[] { plane }, fishName, size * 2);

            if (specialDeepFish)
            {
                // overlayTexture is a Resources path, loaded here as the texture for the overlay
                // plane.
                this.AddOverlayFish(plane, size, aspect, (Texture)Resources.Load(overlayTexture,typeof(Texture)) );   
            }

            _destroyAssets.Add(plane);

            return plane;
        }

        // Fish
        private GameObject CreateSmoothFish(string fishName)
        {
            // Instantiates the turtle, puffer, parrotfish or seahorse prefab, adds SmoothFish with
            // species scale, animations and speed, then uses fish bounds and joins a school with
            // tile size 500. Any other name logs a warning and returns null.
            GameObject go = null;
            if (fishName == Fishes.Turtle)
            {
                go = Instantiate(SmoothTurtlePrefab) as GameObject;
            }
            else if (fishName == Fishes.Puffer)
            {
                go = Instantiate(SmoothPufferPrefab) as GameObject;
            }
            else if (fishName == Fishes.Parrotfish)
            {
                go = Instantiate(SmoothParrotfishPrefab) as GameObject;
                // The parrotfish prefab's own click component is switched off, leaving taps to the
                // components this controller wires up.
                go.GetComponent<directViewClick2DToolkit>().enabled = false;
            }
            else if (fishName == Fishes.Seahorse)
            {
                go = Instantiate(SmoothSeahorsePrefab) as GameObject;
            }
            else
            {
                Debug.LogWarning("Unknown SmoothFish: " + fishName);
                return null;
            }

            go.name = fishName;

            go.transform.parent = transform;
            go.layer = LayerMask.NameToLayer("aquarium");
            var fish = go.AddComponent<SmoothFish>();
            if (fishName == Fishes.Turtle)
            {
                // For these species RecoverScale is also applied at once, and RescaleOnUpdate is
                // off so that scale is kept.
                fish.RecoverScale = Vector3.one * 0.75f;
                go.transform.localScale = fish.RecoverScale;
                fish.RescaleOnUpdate = false;
                fish.IdleAnimation = "Idle";
            }
            else if (fishName == Fishes.Puffer)
            {
                fish.RecoverScale = new Vector3(-0.3f,0.3f,1f);
                go.transform.localScale = fish.RecoverScale;
                fish.RescaleOnUpdate = false;
                fish.IdleAnimation = "puffer fish idle";
                fish.TapAnimation = "puffer fish";
                fish.VMult *= 0.6f;
            }
            else if (fishName == Fishes.Parrotfish)
            {
                fish.RecoverScale = new Vector3(-0.6f,0.6f,1f);
                go.transform.localScale = fish.RecoverScale;
                fish.RescaleOnUpdate = false;
                fish.IdleAnimation = "Idle";
            }
            else if (fishName == Fishes.Seahorse)
            {
                fish.RescaleOnUpdate = false;
                fish.IdleAnimation = "Idle";
                fish.TapAnimation = "Action";
                fish.VMult *= 0.2f;
            }
            fish.MinX = Boundaries.Instance.FishBounds.MinX;
            fish.MaxX = Boundaries.Instance.FishBounds.MaxX;
            fish.MinY = Boundaries.Instance.FishBounds.MinY;
            fish.MaxY = Boundaries.Instance.FishBounds.MaxY;

            // During the reef intro every smooth fish starts at the same point computed from the
            // bounds, rather than a random one.
            if (AquariumSpaw.instance.GetLookOntoThis("reef"))
            {
                go.transform.position = new Vector3(fish.MinX + fish.MaxX / 2, fish.MinY + fish.MaxY / 2, 0);
            }
            else
            {
                go.transform.position = new Vector3(UnityEngine.Random.Range(fish.MinX, fish.MaxX),
		                                            UnityEngine.Random.Range(fish.MinY, fish.MaxY), 0);
            }
            _destroyAssets.Add(go);

            var tileSize = 500.0f;

            if (Fishes.NotSchooling.Contains(fishName))
                fishName += Convert.ToString(Random.value);

            if(!this.SchoolManager.AddToSchool(go, fishName))
                this.SchoolManager.MakeSchoolFromList(new[] { go }, fishName, tileSize);
            return go;
        }

       
        /// <summary>
        /// Instantiates the angler, lantern, viper or Dumbo prefab with SmoothFish, using deep
        /// bounds and a school tile of 200. Dumbo is held in a band from -14500 to -12500. The
        /// angler also gets a lure glow that follows it. Unknown names log a warning and return
        /// null.
        /// </summary>
        private GameObject CreateSmoothDeepFish(string deepName)
        {
            GameObject go = null;
            SmoothFish fish = null;
            if (deepName == Fishes.Angler)
            {
                go = Instantiate(SmoothAnglerPrefab) as GameObject;
                fish = go.AddComponent<SmoothFish>();
                fish.IdleAnimation = "Idle";
            }
            else if (deepName == Fishes.Lantern)
            {
                go = Instantiate(SmoothLanternPrefab) as GameObject;
                fish = go.AddComponent<SmoothFish>();
                fish.IdleAnimation = "Idle";
                fish.TapAnimation = "Action";
                fish.VMult *= 0.5f;
            }
			else if (deepName == Fishes.Viper)
            {
                go = Instantiate(SmoothViperPrefab) as GameObject;
                fish = go.AddComponent<SmoothFish>();
                fish.IdleAnimation = "Idle";
                fish.TapAnimation = "Action";
                fish.VMult *= 0.5f;
            }
            else if( deepName == Fishes.Dumbo )
            {
                go = Instantiate(SmoothDumboPrefab) as GameObject;
                fish = go.AddComponent<SmoothFish>();
                fish.IdleAnimation = "Idle";
                fish.VMult *= 0.5f;
            }
            else
            {
                Debug.LogWarning("Unknown SmoothDeep: " + deepName);
                return null;
            }


            go.name = deepName;


            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.layer = LayerMask.NameToLayer("aquarium");



            fish.MinX = Boundaries.Instance.DeppfishBounds.MinX;
            fish.MaxX = Boundaries.Instance.DeppfishBounds.MaxX;
            fish.MinY = Boundaries.Instance.DeppfishBounds.MinY;
            fish.MaxY = Boundaries.Instance.DeppfishBounds.MaxY;

            if( deepName == Fishes.Dumbo )
            {
                fish.MaxY = -12500;
                fish.MinY = -14500;
            }

            go.transform.position = new Vector3(UnityEngine.Random.Range(fish.MinX, fish.MaxX),
                                                UnityEngine.Random.Range(fish.MinY, fish.MaxY), 0);

            var tileSize = 200.0f;

            if (deepName == Fishes.Angler)
            {
                var ls = go.AddComponent<LightSubmarine>();
				ls.dontUseAngles = true;
                ls.Init(false, true);
                // The glow is a separate scene object that tracks the angler through Follow
                // without rotating with it, and is listed among the fish's AttachedObjects.
                var glow = (GameObject.Instantiate(Resources.Load("aquarium/AnglerLight") as GameObject) as GameObject);
                glow.transform.position = go.transform.position + Vector3.forward;
                var f = glow.AddComponent<Follow>();
                f.FollowThis(go.transform);
				f.useRotation = false;
                fish.AttachedObjects.Add(f.transform);
            }

            go.AddComponent<VisibilityDeepObject>();

            if (Fishes.NotSchooling.Contains(deepName))
                deepName += Convert.ToString(Random.value);

            if(!this.SchoolManager.AddToSchool(go, deepName))
                this.SchoolManager.MakeSchoolFromList(new[] { go }, deepName, tileSize);

            _destroyAssets.Add(go);
            return go;
        }

        /// <summary>
        /// Public entry point that goes through CreateAnimal, so the name dispatch and the school
        /// caps apply.
        /// </summary>
        public GameObject CreateDeepFish(string deepName)
        {
            return this.CreateAnimal(deepName);
        }

        /// <summary>
        /// Builds a textured glowing deep fish at a random width between 140 and 280: (200 +
        /// 200·r)·0.7 gives 140 at r = 0 and 280 at r = 1. Its GlowDude behaviour is set up after
        /// the random placement so it records that position. No suffix is added, so same-named deep
        /// fish share one school.
        /// </summary>
        private GameObject _CreateDeepFish(string deepName)
        {
            var texture = FindTexture(_deepTextureList, deepName);
            if(texture == null)
            {
                Debug.LogError("Cannot find deep fish with name '" + deepName + "'");
                return null;
            }

            var aspect = (float)texture.height / (float)texture.width;

            var size = 200.0f + 200.0f * UnityEngine.Random.Range(0.0f, 1.0f);
            size *= 0.7f;
            var plane = MeshTools.makePlane(size, aspect * size, 2, 2);
            plane.name = deepName;
            plane.GetComponent<Renderer>().material = _glowMaterial;
            plane.GetComponent<Renderer>().material.SetColor("_GlowColor", new Color(1.0f, 1.0f, 1.0f, 1));
            plane.GetComponent<Renderer>().material.SetFloat("_blurMult", 1.3f);
            plane.GetComponent<Renderer>().material.mainTexture = texture;

            plane.transform.parent = transform;
            plane.AddComponent<BoxCollider>();
            var fish = plane.AddComponent<GlowDude>();
            fish.MinX = Boundaries.Instance.DeppfishBounds.MinX;
            fish.MaxX = Boundaries.Instance.DeppfishBounds.MaxX;
            fish.MinY = Boundaries.Instance.DeppfishBounds.MinY;
            fish.MaxY = Boundaries.Instance.DeppfishBounds.MaxY;

            plane.transform.position = new Vector3(UnityEngine.Random.Range(fish.MinX, fish.MaxX),
                                                   UnityEngine.Random.Range(fish.MinY, fish.MaxY), 0);

            fish.setupMorphTarget();
            fish.setInitPos(plane.transform.position);
            plane.layer = LayerMask.NameToLayer("aquarium");

            var idetectablefish = plane.AddComponent<InputDetectable>();
            idetectablefish.dispatcher.AddListener(InputEvent.DOWN, fish.Clicked);
            idetectablefish.dispatcher.AddListener(InputEvent.RELEASE, fish.Release);

            plane.AddComponent<VisibilityDeepObject>();
            plane.AddComponent<ClickAndSpin>();

            if (!this.SchoolManager.AddToSchool(plane, deepName))
                this.SchoolManager.MakeSchoolFromList(new[] { plane }, deepName, size * 2);

            _destroyAssets.Add(plane);

            return plane;
        }

        /// <summary>
        /// Adds a plane three times the fish's base width that follows the fish and sits 3 units
        /// toward the camera. Its VisibilityDeepObject fades it toward transparent black within a
        /// distance of 1000.
        /// </summary>
        private void AddOverlayFish(GameObject fish, float basesize, float aspect,Texture t)
        {
            var size = basesize * 3;
            var overlay = MeshTools.makePlane(size, size * aspect, 4, 1);
            overlay.transform.parent = transform;
            overlay.GetComponent<Renderer>().material = _standardMaterial;
            overlay.GetComponent<Renderer>().material.mainTexture = t;
            overlay.AddComponent<SetRenderQueue>();
            overlay.AddComponent<Follow>();
            overlay.GetComponent<Follow>().FollowThis(fish.transform);
            overlay.layer = LayerMask.NameToLayer("aquarium");
            overlay.transform.localPosition = new Vector3(0, 0, -3);
            overlay.name = "realFish";
            var script = overlay.AddComponent<VisibilityDeepObject>();
            script.minColor = new Color(0, 0, 0, 0);
            script.maxDistance = 1000;
        }

        #region Boat

        /// <summary>
        /// Instantiates the boat prefab and adds wave and wind behaviour. Start position priority:
        /// the intro drop from (2500, 5500, -10) with sound; then the last saved position unless it
        /// is the (-1,-1,-1) sentinel; then (2500, 2500, -10).
        /// </summary>
        private GameObject CreateBoat()
        {
			var prefab = Resources.Load("aquarium/boat",typeof(GameObject)) as GameObject;
            var boat = GameObject.Instantiate(prefab) as GameObject;

            var wave = boat.AddComponent<WaveTrigger>();
            boat.transform.parent = transform;
            boat.layer = LayerMask.NameToLayer("aquarium");
            boat.transform.GetComponent<Boat>().sealevel = SeaLevel;

            if(AquariumSpaw.instance.GetLookOntoThis("boat")){
                SoundSubmarine.PlaySound("skyfall");
                boat.transform.position = new Vector3(SeaLevel, TopBound + 1500, -10);
            }else{

                if(AquariumSpaw.instance.LastShipPosition != new Vector3(-1,-1,-1))
                {
                    boat.transform.position = AquariumSpaw.instance.LastShipPosition;
                }else{
                    boat.transform.position = new Vector3(SeaLevel, SeaLevel, -10);
                }
                  boat.GetComponent<WaveTrigger>().zeroDistanceTime = Time.time+3.0f;// until I can start it from further down, this fixes the shoot up all at once bug
            }
			boat.AddComponent<Wind>();

            _destroyAssets.Add(boat);

            return boat;
        }

        /// <summary>
        /// Shrinks the boat away and deactivates it, leaving the object and its reference in place.
        /// </summary>
        public void HideBoat()
        {
            if (this.Boat != null)
            {
                this.PopOut(this.Boat);
            }
        }

        #endregion

        #region Clouds

        /// <summary>
        /// Creates 20 clouds from four prefabs by taking i modulo 4: i = 1 loads cloud1 and i = 4
        /// loads cloud0, so each of cloud0–cloud3 appears five times.
        /// </summary>
        private void AddClouds()
        {
            for(var i = 1; i < 21; i++)
            {
                var path = "aquarium/clouds/cloud" + i % 4;

                var clouds = Resources.Load(path, typeof(GameObject)) as GameObject;
                var cloud = GameObject.Instantiate(clouds) as GameObject;
                cloud.transform.parent = transform;
                cloud.layer = LayerMask.NameToLayer("aquarium");
                _destroyAssets.Add(cloud);
            }
        }

        #endregion Clouds

        #region Update Related Methods

        /// <summary>
        /// Advances all schools first, so the leader check sees this frame's state. A leader under
        /// control then gets the pointer as its target, projected at the leader's own depth: with
        /// the leader at z = 0 and the camera at -2000, the projection distance is 2000.
        /// </summary>
        public void Update()
        {
            this.SchoolManager.Update();
            if (this.SchoolManager.CurrentControlledLeader != null)
            {
                Vector3 mousePos =
                    this._scrollCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,
                                                                  Input.mousePosition.y,
                                                                  this.SchoolManager.CurrentControlledLeader.transform.position.z - this._scrollCam.transform.position.z));

                this.SchoolManager.CurrentControlledLeader.SetTarget(mousePos);

            }
        }



        #endregion Update Related Methods

        #region Pop Out

        /// <summary>
        /// Scales the object to zero with an elastic-in ease over 0.9–1.2 seconds, then deactivates
        /// it. The float overload of Random.Range is used because 0.3f makes the call a float
        /// range.
        /// </summary>
        private void PopOut(GameObject gameObj)
        {
            var config = new GoTweenConfig();
            config.easeType = GoEaseType.ElasticIn;
            config.scale(Vector3.zero);
            var scaleGoTween = new GoTween(gameObj.transform, 0.9f + UnityEngine.Random.Range(0, 0.3f), config, (callbackTween) =>
            {
                gameObj.SetActive(false);
            });
            Go.addTween(scaleGoTween);
        }

        #endregion Pop Out

        #region Save fishes game



        /// <summary>
        /// Collects the name of every member of every school, leaving out _skipNames. It then
        /// subtracts the animals CheckAdd and pending content packs will recreate, stores the rest
        /// in AquariumSpaw.instance.FishCollection, and appends one diver name per live diver.
        /// List.Remove drops only the first match, so each call takes away one: five saved
        /// Butterfly1 become three after the two removals.
        /// </summary>
        public void RescueFish()
        {
            var newCollection = new List<string>();
            foreach (var group in this.SchoolManager.Schools)
            {
                foreach (var fish in group.Group)
                {
                    var script = fish.GetComponent<Fish>();
                    if (!_skipNames.Contains(script.name))
                        newCollection.Add(script.name);
                }
            }

			// hack:
			// remove all butterflies and angels - they are optional and would produce double ups. easier than storing them individually.
			newCollection.Remove(Fishes.Butterfly1);
			// The second removal of each name matches the two copies CheckAdd spawns of that
			// species.
			newCollection.Remove(Fishes.Butterfly1);
			newCollection.Remove(Fishes.Butterfly3);
			newCollection.Remove(Fishes.Butterfly3);
			newCollection.Remove(Fishes.Butterfly4);
			newCollection.Remove(Fishes.Butterfly4);
			newCollection.Remove(Fishes.Butterfly5);
			newCollection.Remove(Fishes.Butterfly5);

			newCollection.Remove(Fishes.Angel3);
			newCollection.Remove(Fishes.Angel3);
			newCollection.Remove(Fishes.Angel4);
			newCollection.Remove(Fishes.Angel4);

			for (int i = 0; i < 15; i++) {
				newCollection.Remove (Fishes.Herring);
			}

			// MaxJellyCount removals per jelly name match the copies CheckAdd creates.
			foreach (string aName in Fishes.JellyNames)
			{
				// Three per jelly name to match the MaxJellyCount copies spawned in CheckAdd.
				for (int i = 0, len = MaxJellyCount; i < len; i++)
				{ newCollection.Remove(aName); }
			}

			// Mirrors CheckAdd's deep loop, including skipping names that are also in
			// SmoothDeepNames.
			foreach (string aName in Fishes.DeepNames)
			{
				if (Fishes.SmoothDeepNames.Contains(aName))
					continue;
				for (int i = 0, len=MaxDeepCount; i < len; i++)
				{ newCollection.Remove(aName); }
			}

			newCollection.Remove (Fishes.Dumbo);

			// When AquariumSpaw still reports a content pack as due, its animals are subtracted
			// too, because CheckAdd's Spawn call would create them again on the next enable.
			if (AquariumSpaw.instance.GetShouldSpawn("herring"))
			{
				newCollection.Remove (Fishes.Shark);
				for (int i = 0; i < 15; i++)
					newCollection.Remove (Fishes.Herring);
				newCollection.Remove (Fishes.Barracuda);
				newCollection.Remove (Fishes.Viper);
				newCollection.Remove (Fishes.Lantern);
				newCollection.Remove (Fishes.Angler);
			}

			if (AquariumSpaw.instance.GetShouldSpawn("reef"))
			{
				newCollection.Remove (Fishes.Turtle);
				newCollection.Remove (Fishes.Parrotfish);
				newCollection.Remove (Fishes.Puffer);
				newCollection.Remove (Fishes.Butterfly1);
				newCollection.Remove (Fishes.Angel4);
				newCollection.Remove (Fishes.Lion);
			}

			if (AquariumSpaw.instance.GetShouldSpawn("orca"))
			{
				newCollection.Remove (Fishes.Dolphin);
				newCollection.Remove (Fishes.Orca);
			}

            // The stored collection is replaced, not merged, so it always reflects the latest
            // rescue.
            AquariumSpaw.instance.FishCollection.Clear();
            AquariumSpaw.instance.FishCollection.AddRange(newCollection);
            // Only non-null entries count; each adds one Diver or DiverPiper name for RestoreFish
            // to replay.
            for (int i = 0; i < Divers1.Count; i++)
            {
                if (Divers1[i] != null)
                {
                    AquariumSpaw.instance.FishCollection.Add(Fishes.Diver);
                }
            }

            for (int i = 0; i < Divers2.Count; i++)
            {
                if (Divers2[i] != null)
                {
                    AquariumSpaw.instance.FishCollection.Add(Fishes.DiverPiper);
                }
            }
        }
 
        /// <summary>
        /// Recreates every saved animal in stored order. Diver names go through CreateDiverSpine
        /// and are initialised for dragging, and since each list holds one diver, several saved
        /// divers of one kind end as one. Other names go through CreateAnimal, subject to its caps,
        /// and swim in from the screen edge.
        /// </summary>
        public void RestoreFish()
        {
            foreach (var animal in AquariumSpaw.instance.FishCollection)
            {
                if (animal == Fishes.Diver)
                {
                    var diver1 = CreateDiverSpine(SpineDiverPrefab, ref Divers1);
                    diver1.GetComponent<AquariumDragObject>().Initialize();
                }
                else if (animal == Fishes.DiverPiper)
                {
                    var diver1 = CreateDiverSpine(SpineDiverPrefab2, ref Divers2);
                    diver1.GetComponent<AquariumDragObject>().Initialize();
                }
                else
                {
                    GameObject go = this.CreateAnimal(animal);
                    go.GetComponent<Fish>().SwimIntoTheAquariumFromTheSideOfTheScreen();
                }
            }
        }

        /// <summary>
        /// Unity calls OnApplicationQuit before OnDisable when the app exits, so this flag lets
        /// OnDisable skip rescuing fish at quit.
        /// </summary>
        private bool _onApplicationQuit = false;

        public void OnApplicationQuit()
        {
            this._onApplicationQuit = true;
        }

        /// <summary>
        /// RescueFish must run before SchoolManager.Clear because it reads the schools. Boat and
        /// sub positions go to PlayerPrefs, loaded assets are unloaded, listeners are removed and
        /// spawned objects destroyed.
        /// </summary>
        public void OnDisable()
        {
            if (!this._onApplicationQuit)
                RescueFish();

            // Unity's bool conversion is false for both null and destroyed objects, so a boat that
            // was never spawned is not saved.
            if (this.Boat)
            {
                PlayerPrefs.SetFloat("ShipX", this.Boat.transform.position.x);
                PlayerPrefs.SetFloat("ShipY", this.Boat.transform.position.y);
                PlayerPrefs.SetFloat("ShipZ", this.Boat.transform.position.z);
            }

            if (this.SubMarine)
            {
                PlayerPrefs.SetFloat("SubX", this.SubMarine.transform.position.x);
                PlayerPrefs.SetFloat("SubY", this.SubMarine.transform.position.y);
                PlayerPrefs.SetFloat("SubZ", this.SubMarine.transform.position.z);
            }


        // Unloads every texture and material LoadTextures and Awake loaded, then clears the lists
        // so LoadTextures starts from empty on the next enable.
        Resources.UnloadAsset(this._glowMaterial);
            Resources.UnloadAsset(this._standardMaterial);
            foreach (var texture in this._deepTextureList)
            {
                Resources.UnloadAsset(texture);
            }
            foreach (var texture in this._jellyTextures)
            {
                Resources.UnloadAsset(texture);
            }
            foreach (var texture in this._fishTextures)
            {
                Resources.UnloadAsset(texture);
            }
            foreach (var texture in this._reefFishTextures)
            {
                Resources.UnloadAsset(texture);
            }

            this._glowMaterial = null;
            this._standardMaterial = null;
            this._deepTextureList.Clear();
            this._fishTextures.Clear();
            this._jellyTextures.Clear();
            this._reefFishTextures.Clear();

            this.SchoolManager.Clear();

            GameScene.MAIN.contextDispatcher.RemoveListener(BoatPayoffEvent.CLICK, this.OnBoatClicked);
            GameScene.MAIN.contextDispatcher.RemoveListener(BoatPayoffEvent.SMOKEOVERWATER, this.OnBoatClicked);
            GameScene.MAIN.contextDispatcher.RemoveListener(BoatPayoffEvent.SMOKEUNDERWATER, this.OnBoatClickedUNDER);
            GameScene.MAIN.contextDispatcher.RemoveListener(BoatPayoffEvent.UP, this.OnBoatUp);

            // Every spawned plane, prefab and cloud goes through _destroyAssets. Divers and
            // smoke are not on the list and are not destroyed here.
            foreach(var asset in _destroyAssets)
            {
                Destroy(asset);
            }

            // Lets Unity release whatever loaded assets nothing references any longer.
            Resources.UnloadUnusedAssets();
        }

        #endregion

        #region Create Animal

        /// <summary>
        /// The first list containing the name decides the builder. SmoothFishNames is checked
        /// before FishNames, and SmoothDeepNames before DeepNames, so a name in both goes to the
        /// smooth builder. Unknown names and builder failures log an error and return null. A
        /// successful result then has its school trimmed to GetMaxAnimalCount.
        /// </summary>
        public GameObject CreateAnimal(string aName)
        {
            GameObject fish = null;
            if(Fishes.SmoothFishNames.Contains(aName))
            {
                fish = this.CreateSmoothFish(aName);
            }
            else if (Fishes.FishNames.Contains(aName))
            {
                fish = this.CreateFish(aName, false, string.Empty);
            }
            else if (Fishes.MammalNames.Contains(aName))
            {
                fish = this.CreateSmoothMammal(aName);
            }
            else if (Fishes.JellyNames.Contains(aName))
            {
                fish = this.CreateJelly(aName);
            }
            else if (Fishes.SmoothDeepNames.Contains(aName))
            {
                fish = this.CreateSmoothDeepFish(aName);
            }
            else if (Fishes.DeepNames.Contains(aName))
            {
                fish = this._CreateDeepFish(aName);
            }else if (aName == Fishes.Diver)
            {
                fish = this.CreateDiverSpine(this.SpineDiverPrefab, ref Divers1);
            }

            else if (aName == Fishes.DiverPiper)
            {
                fish = this.CreateDiverSpine(this.SpineDiverPrefab2, ref Divers2);
            }
           
            else
            {
                Debug.LogError("Don't know how to create fish named '" + aName + "'.");
                return null;
            }

            if(fish == null)
            {
                Debug.LogError("Tried to create fish named '" + aName + "' but maker function returned null.");
                return null;
            }

            // For non-schooling names each animal has its own suffixed school. If more schools
            // start with the plain name than the cap allows, the first such school other than the
            // new animal's loses its first member and is dropped. With a cap of 2, the third
            // creation removes the oldest other school.
            var maxAnimalsCount = this.GetMaxAnimalCount(aName);
            if(Fishes.NotSchooling.Contains(aName))
            {
                var fishScript = fish.GetComponent<Fish>();
                var mygroups = this.SchoolManager.Schools.Where(school => school.TagName.StartsWith(aName));
                if(mygroups.Count() > maxAnimalsCount)
                {
                    var myschool =
                        mygroups.First(otherGroup => !Equals(otherGroup, fishScript.MySchool));
                    myschool.RemoveMember(myschool.Group[0].GetComponent<Fish>());

                    this.SchoolManager.Schools.Remove(myschool);
                }
            }
            else
            {
                // For schooling names the new animal's school is trimmed by one member other than
                // the new animal. With herring capped at 30, the 31st herring pushes out an
                // earlier one.
                var fishScript = fish.GetComponent<Fish>();
                if (fishScript.MySchool.Group.Count > maxAnimalsCount)
                {
                    var otherAnimal = fishScript.MySchool.Group.First(otherFish => otherFish != fish);
                    fishScript.MySchool.RemoveMember(otherAnimal.GetComponent<Fish>());
                }
            }

            return fish;
        }
        
        #endregion

        /// <summary>
        /// Rebuilds the saved collection from the live scene, then asks AquariumSpaw to persist it.
        /// </summary>
        public void ReplaceSavegameWithCurrentState()
        {
            this.RescueFish();
            AquariumSpaw.instance.Save();
        }
        
        /// <summary>
        /// Explicit per-species caps come first, then category defaults in list order. For example,
        /// a name found only in FishNames gets 5 and a jelly gets 3. A name in no list logs an
        /// error and returns 0.
        /// </summary>
        private int GetMaxAnimalCount(string animalName)
        {
            if (animalName == Fishes.Herring)
            {
                return 30;
            }
            if (animalName == Fishes.Diver || animalName == Fishes.DiverPiper)
            {
                return 2;
            }
            else if (animalName == Fishes.Puffer)
            {
                return 1;
            }
            else if (animalName == Fishes.Lion)
            {
                return 3;
            }
            else if (animalName == Fishes.Orca)
            {
                return 1;
            }
            else if (animalName == Fishes.Dolphin)
            {
                return 2;
            }
            else if (animalName == Fishes.Shark)
            {
                return 1;
            }
            else if (animalName == Fishes.Barracuda)
            {
                return 2;
            }
            else if (animalName == Fishes.Seal)
            {
                return 2;
            }
            else if (animalName == Fishes.Seahorse)
            {
                return 6;
            }
            else if (animalName == Fishes.Parrotfish)
            {
                return 4;
            }
            else if (Fishes.SmoothFishNames.Contains(animalName))
            {
                return 2;
            }
            else if (Fishes.FishNames.Contains(animalName))
            {
                return MaxFishCount;
            }
            else if (Fishes.MammalNames.Contains(animalName))
            {
                return MaxMammalCount;
            }
            else if (Fishes.JellyNames.Contains(animalName))
            {
                return MaxJellyCount;
            }
            else if (Fishes.DeepNames.Contains(animalName))
            {
                return MaxDeepCount;
            }

            Debug.LogError("Don't know the maximum count for '" + animalName + "'.");

            return 0;
        }

    }
}
