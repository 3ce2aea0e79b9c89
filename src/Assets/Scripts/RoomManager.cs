/*
 * Runs one level of the game from setup to score tally, and keeps run-wide progress in the static
 * LevelManager and GameManager fields so it survives scene reloads. On the first level of a run,
 * Start seeds the randomness and builds the level progression, events and photo lists. It then
 * either starts the building generator coroutine or, when generation is skipped, calls
 * PreInitialize directly. PreInitialize places the transition box and music and shows either an
 * intro cat spin or goes straight to InitializeGame, which spawns the player and wires up the UI.
 * Update then drives timers, events, power-ups, pausing and debug keys. CountObj scores each
 * knocked-over object per game mode and calls GoalReached, while PreEndGame and EndGame tally the
 * level, advance LevelManager.progInd, save stats and unlock achievements.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using InControl;
using Steamworks;

/// <summary>
/// RoomManager.cs
/// This is public general class that maintains overall game state.
/// </summary>

[System.Serializable]
public class RoomManager : MonoBehaviour {
	
	// Public
	
	public GameObject initializerObj;
	/// <summary>
	/// When set, Awake forces dontGenerate, so no building is generated and the scene's own
	/// TutorialObject, PhysObjs and Transition Box objects are used instead.
	/// </summary>
	public bool isTutorial = false;
	/// <summary>
	/// Set by AddBonusLevel. EndGame reads it to choose the bonus-box message, and
	/// UpdateTransitionBoxIndicator reads it to choose the indicator text.
	/// </summary>
	private bool bonusLevelUnlocked = false;
	
	/// <summary>
	/// Prefab references
	/// </summary>
	
	[Header("= Prefab References =")]
	public GameObject playerPrefab;
	/// <summary>
	/// Template for the animated cat. SpawnCatAnimation copies this template's capsule collider
	/// onto the current cat's own model and then destroys the template instance.
	/// </summary>
	public GameObject catObj;
	/// <summary>
	/// Holds the prefab until PreInitialize overwrites it with the spawned instance. The later
	/// Destroy in InitializeGame and the null checks in Update therefore act on the instance, and
	/// the prefab reference is lost.
	/// </summary>
	public GameObject spinCamera;
	/// <summary>
	/// Like spinCamera, this field is replaced by its spawned instance in PreInitialize, so
	/// Update's "spinUI != null" test means an intro spin is showing.
	/// </summary>
	public GameObject spinUI;
	/// <summary>
	/// Spawned two units above the last hit object when the secondary objective count is reached in
	/// CountObj.
	/// </summary>
	public GameObject treasureBox;
	/// <summary>
	/// Spawned above the object that completes the main goal, except in the tutorial.
	/// </summary>
	public GameObject upgradeBox;
	/// <summary>
	/// Normally placed by the building generator. PreInitialize instantiates it directly at the
	/// spawn-room centre only when that placement fails.
	/// </summary>
	public GameObject transitionBox;
	public RuntimeAnimatorController catAnimController;
	/// <summary>
	/// Intro animation cat created in PreInitialize. InitializeGame destroys it when the player
	/// takes over.
	/// </summary>
	private GameObject spawnedCat = null;
	/// <summary>
	/// Fallback cat that Awake assigns when no cat was chosen before this scene loaded, for example
	/// when the scene is started on its own.
	/// </summary>
	public Cat defaultCat;
	public GameObject sleepParticles;
	public GameObject eventUI;
	public GameObject loadingScreen;
	
	/// <summary>
	/// Data assets
	/// </summary>
	
	[Header("= Data Assets =")]
	public UpgradeList upgradeList;
	/// <summary>
	/// One building asset name per progression slot. Start loads "Buildings/&lt;entry&gt;" for the
	/// slot at LevelManager.progInd, so this list's order must match the progression indices.
	/// </summary>
	public List<BuildingType> buildingList2 = new List<BuildingType>();
	/// <summary>
	/// Shuffled into LevelManager.currKeys2 at run setup and whenever the progression wraps. It is
	/// also copied into debugKeyNames, which the debug number keys 5 to 8 index from 0 to 3.
	/// </summary>
	public List<string> bonusKeys2 = new List<string>();
	/// <summary>
	/// Templates only. GenerateEventList clones each eligible entry, so runtime changes to events
	/// do not touch these assets.
	/// </summary>
	public List<SpecialEvent> specialEvents = new List<SpecialEvent>();
	/// <summary>
	/// Supplies the counts of motives and directives. The intro text itself comes from the
	/// localization keys "Motive&lt;n&gt;" and "Directive&lt;n&gt;" using the chosen indices.
	/// </summary>
	public MotiveTextList introMotives;
	/// <summary>
	/// Cloned and shuffled by GeneratePhotoList into LevelManager.currCatPhotos, once per run.
	/// </summary>
	public FramePhotoList photosCats;
	public FramePhotoList photosDogs;
	
	// Private object references
	
	[HideInInspector]
	public GameObject playerObj;
	/// <summary>
	/// Cached in InitializeGame. PreEndGame switches off its gravity and makes it kinematic so the
	/// camera fly-in is not fought by physics.
	/// </summary>
	private Rigidbody playerRB;
	[HideInInspector]
	public Camera playerCamera;
	[HideInInspector]
	public Vector3 playerPos;
	private GameObject doors;
	/// <summary>
	/// The transition box instance, either generated, placed as a fallback, or found in the
	/// tutorial scene. GoalReached, AddBonusLevel and EndGameCamera all assume it is set.
	/// </summary>
	private GameObject tBox;
	/// <summary>
	/// Floating label over the transition box. It is created by GoalReached, or by CountObj in mode
	/// 0 when the target count is hit.
	/// </summary>
	private GameObject tBoxInd;
	/// <summary>
	/// An empty value means GoalReached picks the default localized text. AddBonusLevel fills it
	/// first so the indicator names the bonus building instead.
	/// </summary>
	private string tBoxText = string.Empty;
	/// <summary>
	/// Closed and open meshes for the box and its outline. They come from the current building,
	/// from the tutorial object, or from a bonus building via AddBonusLevel, which swaps the box's
	/// look.
	/// </summary>
	private Mesh tBoxMesh;
	private Mesh tBoxOutline;
	private Mesh tBoxOpenMesh;
	private Mesh tBoxOpenOutline;
	private List<GameObject> debugKeys = new List<GameObject>();
	/// <summary>
	/// Names used by the debug key-spawn shortcuts, filled from bonusKeys2 in Start.
	/// </summary>
	private List<string> debugKeyNames = new List<string>();
	
	/// <summary>
	/// Scripting references
	/// </summary>
	
	[Header("= Objects =")]
	public Light roomLight;
	
	// Private variables
	
	private int score = 0;
	
	/// <summary>
	/// Combo counter kept as a float. It is reset to multiplierIncrement, and each mode-1 hit adds
	/// one. The combo factor is floor(scoreMultiplier / multiplierIncrement): starting at 9, nine
	/// hits reach 18, which gives x2.
	/// </summary>
	private float scoreMultiplier = 0;
	/// <summary>
	/// Hits needed per combo step. It is also the reset value of scoreMultiplier, so a fresh combo
	/// has factor 1.
	/// </summary>
	private int multiplierIncrement = 9;
	
	/// <summary>
	/// Seconds remaining, counted down in Update. It starts from the game mode's timer, capped at
	/// 300 in demo builds, and its remainder becomes the time bonus.
	/// </summary>
	private float gameTimer = 0;
	
	/// <summary>
	/// Whole seconds left when the goal was reached, set by AddTimeBonus and added to the level
	/// score in PreEndGame and EndGame.
	/// </summary>
	private int bonusScore = 0;
	
	/// <summary>
	/// Seconds played in this level, reset by StartGameMode. It feeds the playtime stats and the
	/// complete-within-90-seconds achievement.
	/// </summary>
	private float durTimer = 0;
	
	/// <summary>
	/// Countdown to the next event prompt: 60 to 89 seconds at level start and 120 to 179 after
	/// each event. The integer Random.Range excludes its upper bound.
	/// </summary>
	private float eventStartTimer = 0;
	
	/// <summary>
	/// Reset to 0.5 seconds on every mode-1 hit. UpdateComboTimer banks the combo once this runs
	/// out.
	/// </summary>
	private float comboTimer = 0;
	/// <summary>
	/// Prevents a second UpdateComboTimer coroutine from starting while one is already counting
	/// down.
	/// </summary>
	private bool inCombo = false;
	
	[HideInInspector]
	public bool inEvent = false;
	/// <summary>
	/// Seconds left in the running event. StopEvent is called when it reaches zero.
	/// </summary>
	private float eventTimer = 0;
	[HideInInspector]
	public bool hasPowerUp = false;
	[HideInInspector]
	public float powerUpTimer = 0;
	/// <summary>
	/// Raw mode-1 points gathered during the current combo. They are multiplied by the combo factor
	/// only when the combo is banked.
	/// </summary>
	private int tempScore = 0;
	
	/// <summary>
	/// Makes the 30-second warning sound and the pitch change happen once per level.
	/// </summary>
	private bool timerAlarmed = false;
	
	[HideInInspector]
	public bool initialized = false;
	
	/// <summary>
	/// Set in PreInitialize once the box, music and time scale are ready, before any intro spin.
	/// </summary>
	public bool preInitialized = false;
	
	/// <summary>
	/// Object pooling related.
	/// </summary>
	
	public GameStates currGameState = GameStates.MAIN;
	/// <summary>
	/// Saved by PauseGame and restored by UnpauseGame, so pausing during INTERMISSION returns to
	/// INTERMISSION.
	/// </summary>
	public GameStates lastGameState = GameStates.MAIN;
	public LayerMask physLayerMask;
	private GameObject particlesObj;
	/// <summary>
	/// Number of pooled fall particles. When all of them are active, SpawnFallParticle shows
	/// nothing for the hit.
	/// </summary>
	public int particlePoolMax;
	[HideInInspector]
	public List<GameObject> particlePool = new List<GameObject>();
	public GameObject fallParticles;
	[HideInInspector]
	public Vector2 objHeightBounds = new Vector2(0,0);
	[HideInInspector]
	public Vector2 objHeightTiers = new Vector2(0,0);
	[HideInInspector]
	public List<float> objHeightTiers2 = new List<float>();
	private Transform physObjTransform;
	
	/// <summary>
	/// Hit count per object type. EndGame ranks the top three as rounded percentages of objectsHit.
	/// </summary>
	private Dictionary<string, int> objTypeDict = new Dictionary<string, int>();
	/// <summary>
	/// Hit count per object name. It becomes the end-of-level icon grid, and the name with the
	/// highest count is shown as the favourite.
	/// </summary>
	private Dictionary<string, int> objHitDict = new Dictionary<string, int>();
	
	private int objPointSum = 0;
	
	private List<GameObject> objects = new List<GameObject>();
	/// <summary>
	/// Incremented for every scored hit in any mode while the state is MAIN. EndGame uses it for
	/// percentages and for the one-object and no-object achievements.
	/// </summary>
	private int objectsHit = 0;
	private float completePercent = 0;
	
	private GameObject collParent;
	
	private BuildingGenerator bGen;
	
	/// <summary>
	/// Shop-list count labels keyed by the object name without "(Clone)", filled by SetScoreUI for
	/// mode 4 and updated by CountObj.
	/// </summary>
	private Dictionary<string, UILabel> shopLabelList = new Dictionary<string, UILabel>();
	/// <summary>
	/// Loading overlay created in Start before generation. PreInitialize destroys it.
	/// </summary>
	private GameObject currLoadingScreen = null;
	
	/// <summary>
	/// UI
	/// </summary>
	
	[Header("= GUI =")]
	public UISprite tickerSprite;
	public UISprite upgradeSprite;
	public UISprite statNotch;
	public UISprite statNotchEmpty;
	public UILabel upgradeIndicator;
	public UILabel bonusTimeLabel;
	/// <summary>
	/// HUD copy of bonusTimeLabel that flies toward the score. DestroyBonusTimeObj can remove it
	/// early.
	/// </summary>
	private GameObject bonusTimeObj;
	[HideInInspector]
	public PlayerUI playerUI;
	private float secObjTimer = 6f;
	/// <summary>
	/// The three ticker lists stay parallel: index i in each refers to the same object name, its
	/// icon and its seconds left. Any add or remove must touch all three.
	/// </summary>
	private List<string> tickerList = new List<string>();
	private List<GameObject> tickerObjList = new List<GameObject>();
	private List<float> tickerTimerList = new List<float>();
	private List<GameObject> scoreIconList = new List<GameObject>();
	/// <summary>
	/// Cached "Time: mm:ss" text, refreshed every countdown frame.
	/// </summary>
	private string timerDisplay;
	/// <summary>
	/// Seconds before the upgrade panel hides. It is 5 for key notices (collType 99) and 3
	/// otherwise, and new notices reset it.
	/// </summary>
	private float upgradeTimer = 0;
	/// <summary>
	/// The desktop options panel taken from playerUI. HideOptions and ShowOptions toggle it.
	/// </summary>
	private GameObject optionsPanel;
	private GameObject endGameStartSelect;
	/// <summary>
	/// Localization key used for the end-of-level bonus message. AddBonusLevel replaces the default
	/// with "Lv" plus the bonus building name.
	/// </summary>
	private string endBuildText = "next house";
	/// <summary>
	/// Event prompt created when an event is due. StartEvent clears the reference so the next due
	/// event can create a new prompt.
	/// </summary>
	private GameObject currEventUI;
	/// <summary>
	/// Kept so UpdateEventLabel can re-localize the event title while the event runs.
	/// </summary>
	private SpecialEvent currentEvent;
	public GameObject achNotif;
	
	[HideInInspector]
	public bool levelSaved = false;
	
	/// <summary>
	/// Upgrade functions
	/// </summary>
	
	private Building bonusLevelBld;
	
	private bool invertBool = false;
	private int sensitivity = 5;
	private int FOV = 60;
	
	/// <summary>
	/// Input stuff
	/// </summary>
	
	private InputDevice currDevice;
	private bool analogPressed = false;
	
	[HideInInspector]
	public float AFKTimer = 0f;
	
	/// <summary>
	/// Audio
	/// </summary>
	
	[Header("= Audio =")]
	public AudioSource audioSourceMusic;
	public AudioSource audioSourceSFX;
	public AudioSource audioSourceSFX2;
	public AudioClip winSound;
	public AudioClip levelUpSound;
	public AudioClip collectSound;
	public AudioClip timeWarningSound;
	public AudioClip eventStartSound;
	/// <summary>
	/// Central volume controller. Volumes are read from PlayerPrefs on a 0 to 10 scale and divided
	/// by 10, and InitializeGame adds the pooled audio sources to it.
	/// </summary>
	public AudioSourceControl audioControl;
	/// <summary>
	/// Number of pooled one-shot audio objects. RequestAudioObject returns null when all of them
	/// are busy.
	/// </summary>
	public int audioPoolMax;
	public GameObject audioObj;
	private List<GameObject> audioPool = new List<GameObject>();
	private GameObject audioParent;
	
	//Debug
	
	[Header("= Debug =")]
	public bool showDebug = false;
	public bool hideHUD = false;
	public bool setLitterbox = false;
	/// <summary>
	/// Skips building generation, so Start calls PreInitialize directly and the level-data steps
	/// that need a generated building are skipped.
	/// </summary>
	public bool dontGenerate = false;
	public GameObject forceSpawnObj;
	public GameObject forceColl;
	public bool forceSeed = false;
	public int forceSeedNum = 0;
	/// <summary>
	/// Copied into LevelManager.demoBuild in Awake. It trims buttons, caps the timer at five
	/// minutes and changes the end screen.
	/// </summary>
	public bool demoBuild = false;
	[HideInInspector]
	public string debugReadout = string.Empty;
	/// <summary>
	/// Debug event that the U key inserts at the front of the event list and starts immediately.
	/// </summary>
	public SpecialEvent forceEvent;
	/// <summary>
	/// Animation state names used for the intro cat when the scene was not reached from the main
	/// menu.
	/// </summary>
	public List<string> debugAnimStates = new List<string>();
	/// <summary>
	/// Seconds left in the debug pause of the intro camera spin. Spin speed 2 resumes when it runs
	/// out.
	/// </summary>
	private float spinStopTimer = 0;
	
	// General state variables
	
	[HideInInspector]
	public bool done = false;
	[HideInInspector]
	public bool gameOver = false;
	[HideInInspector]
	public bool paused = false;

	/// <summary>
	/// Created in OnEnable only when Steam is initialized. It routes overlay open and close notices
	/// to OnGameOverlayActivated.
	/// </summary>
	protected Callback<GameOverlayActivated_t> gameOverlayActivated;

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	public void Awake()
	{
		// The cursor is hidden and locked from the start. Pause and end screens unlock it only for
		// keyboard or mouse users.
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
		
		// If we didn't come from the main menu, use the debug animation states
		if (!LevelManager.mainMenuLaunched)
		{
			// Without a main-menu launch no state list was prepared, so this inspector list feeds
			// SpawnCatAnimation's random pick.
			LevelManager.catAnimStates = debugAnimStates;
		}
		if (LevelManager.currCat == null)
		{
			LevelManager.currCat = defaultCat;
		}
		// Copied here, before Start reads LevelManager.demoBuild during run setup.
		LevelManager.demoBuild = demoBuild;
		
		// Create pools for objects.

		particlesObj = new GameObject ("Particles");
		audioParent = new GameObject ("Audios");
		
		// Parent holders
		
		collParent = new GameObject("Collectibles");
		
		// Set physics
		
		Physics.gravity = new Vector3(0f,-9.81f,0f);

		if(isTutorial)
		{
			// The tutorial scene is prebuilt, so the generator and the run setup below are
			// skipped.
			dontGenerate = true;
		}
	}
	
	/// <summary>
	/// Start is called on the frame when a script is enabled just before
	/// any of the Update methods is called the first time.
	/// </summary>
	public void Start()
	{
		// Populate singleton
		LevelManager.roomManager = this;
		
		// Requires a scene object named "Floor" with a BuildingGenerator. Generation, transition
		// box placement and collectible pool refills all go through it.
		bGen = GameObject.Find("Floor").GetComponent<BuildingGenerator>();
		
		// Fills the particle pool up front. Particles are reused by activation rather than
		// instantiated per hit.
		for(int k = 0; k < particlePoolMax; k++)
		{
			GameObject tempParticle = (GameObject)GameObject.Instantiate(fallParticles);
			tempParticle.transform.parent = particlesObj.transform;
			tempParticle.SetActive(false);
			particlePool.Add(tempParticle);
		}
		
		// Generate audio object parent pool
		
		for(int k = 0; k < audioPoolMax; k++)
		{
			GameObject tempAudio = (GameObject)GameObject.Instantiate(audioObj);
			tempAudio.transform.parent = audioParent.transform;
			tempAudio.SetActive(false);
			audioPool.Add(tempAudio);
		}
		
		// Rebuilt on every scene load, so the debug key spawns follow the unshuffled inspector
		// order of bonusKeys2.
		debugKeyNames = new List<string>();
		foreach(string key in bonusKeys2)
		{
			debugKeyNames.Add(key);
		}
		if (!dontGenerate)
		{
			// Get a building type
			
			if (LevelManager.doSetup)
			{
				// Seed the level
				
				System.DateTime t = System.DateTime.Now;
				// This block runs only on the first level of a run, because doSetup is cleared at
				// its end and set again by RestartClicked or the demo end. Unity's Random is
				// seeded from the clock's ticks, or from the litterbox seed when a fixed seed was
				// chosen, so the same seed gives the same draws below.
				LevelManager.rnd = new Random();
				LevelManager.startSeed = !LevelManager.setSeed ? (int)t.Ticks : LevelManager.litterboxSeed; // Seed level with tick data
				Random.seed = LevelManager.startSeed;
				// Drawn right after seeding, so a given seed always yields the same key decision.
				// A value below 0.4 allows a key in this building.
				keyChance = Random.value;
				
				// One placeholder per building slot. The real data for each slot is created when
				// that slot is reached, and AddBonusLevel inserts bonus slots between them.
				for(int k = 0; k < buildingList2.Count; k++)
				{
					LevelManager.currProg.Add(ScriptableObject.CreateInstance("Building") as Building);
				}
				// Parallel per-slot names and scores for the tally. UpdateEndGameScores replaces
				// "#" in each name with the 1-based slot number.
				for(int k = 0; k < LevelManager.numLevelsInProg; k++)
				{
					LevelManager.currProgNames.Add(Localization.Get("TallyLevel"));
					LevelManager.levelScores.Add(0);
				}
				// ShuffleList reorders bonusKeys2 in place and returns it, so a new list is built
				// from it to keep the run's remaining keys separate from the inspector list.
				if (!LevelManager.demoBuild) LevelManager.currKeys2 = new List<string>(ShuffleList(bonusKeys2));
				GenerateEventList();
				GeneratePhotoList();
				
				LevelManager.currCatTime = 0;
				
				LevelManager.doSetup = false;
			}
			
			// Assign pre-made building data to current level progression ONLY if it's not a bonus level
			
			if (!LevelManager.currProg[LevelManager.progInd].bonusLevel)
			{
				// Bonus slots already hold a building made by AddBonusLevel. Only regular slots
				// load their template by name and randomize it with CreateBuilding.
				string str = "Buildings/" + buildingList2[LevelManager.progInd].ToString();
				LevelManager.currProg[LevelManager.progInd] = CreateBuilding(Resources.Load(str) as Building);
			}

			// A key may go in this building only outside demo builds and bonus levels. In
			// litterbox mode that holds for any building; otherwise it holds only when this is not
			// the final progression building. Keys must remain, and keyChance must be under 0.4,
			// which is about 40 percent.
			if (!LevelManager.demoBuild && !LevelManager.currProg[LevelManager.progInd].bonusLevel) // If you're not on a bonus level AND you're not on the last levelProgression level AND there are still keys to get
				if (LevelManager.isLitterbox || !LevelManager.isLitterbox && LevelManager.completedBuildings != (LevelManager.numLevelsInProg - 1))
						if (LevelManager.currKeys2.Count > 0 && keyChance < 0.4f)
						{
							LevelManager.currProg[LevelManager.progInd].hasKey = true;
						}
			
			// Generate new building data
			
			currLoadingScreen = (GameObject)Instantiate(loadingScreen);
			
			// Tells the generator which building layout to use. Litterbox mode leaves the forced
			// level as already chosen.
			if (!LevelManager.isLitterbox) LevelManager.forceLevel = LevelManager.currProg[LevelManager.progInd].buildingIndex;

			StartCoroutine(bGen.Generate());
		}
		else
		{
			// With generation skipped there is nothing to wait for, so setup continues
			// immediately.
			PreInitialize();
		}
		
	}
	/// <summary>
	/// Indices of the intro motive and directive lines. They are kept so debug key 3 can cycle them
	/// and the language keys can redraw them.
	/// </summary>
	private int currMotive;
	private int currDirective;
	private float keyChance;
	/// <summary>
	/// Generates the event list.
	/// </summary>
	
	public void GenerateEventList()
	{
		// Rebuilds the run's event queue from scratch. In litterbox mode, events flagged
		// excludeFromLB are left out. Update calls this again whenever the queue empties, so
		// events repeat in a new order.
		LevelManager.currEvents = new List<SpecialEvent>();
		foreach(SpecialEvent e in specialEvents)
		{
			if ((LevelManager.isLitterbox && !e.excludeFromLB) || !LevelManager.isLitterbox)
			{
				// A new SpecialEvent is created and filled from the template's fields, so starting
				// or stopping it never changes the inspector asset.
				LevelManager.currEvents.Add(ScriptableObject.CreateInstance("SpecialEvent") as SpecialEvent);
				LevelManager.currEvents[LevelManager.currEvents.Count-1].init(e.eventName, e.eventText, e.eventDur, e.spawnObj, e.spawnInRoom, e.spawnX, e.spawnY, e.spawnZ, e.flashy);
			}
		}
		// StartEvent and StopEvent always work on index 0, so this shuffle decides the order in
		// which events will appear.
		LevelManager.currEvents = ShuffleList(LevelManager.currEvents);
	}
	
	/// <summary>
	/// Generates the photo list.
	/// </summary>
	
	public void GeneratePhotoList()
	{
		// Works on Instantiate copies of the cat and dog photo lists, then shuffles each of the
		// three orientation lists separately for this run.
		LevelManager.currCatPhotos = Instantiate(photosCats) as FramePhotoList;
		LevelManager.currCatPhotos.landscapePhotos = ShuffleList(LevelManager.currCatPhotos.landscapePhotos);
		LevelManager.currCatPhotos.portraitPhotos = ShuffleList(LevelManager.currCatPhotos.portraitPhotos);
		LevelManager.currCatPhotos.squarePhotos = ShuffleList(LevelManager.currCatPhotos.squarePhotos);
		
		LevelManager.currDogPhotos = Instantiate(photosDogs) as FramePhotoList;
		LevelManager.currDogPhotos.landscapePhotos = ShuffleList(LevelManager.currDogPhotos.landscapePhotos);
		LevelManager.currDogPhotos.portraitPhotos = ShuffleList(LevelManager.currDogPhotos.portraitPhotos);
		LevelManager.currDogPhotos.squarePhotos = ShuffleList(LevelManager.currDogPhotos.squarePhotos);
	}
	
	/// <summary>
	/// Copies an existing building type to produce randomized resulting data.
	/// </summary>
	
	public Building CreateBuilding(Building bld)
	{
		// Returns a randomized copy of a building template. It picks a room count, shrinks the
		// footprint for missing rooms, drops the rooms valued 10 first, then 9, and so on, and
		// rescales the remaining room areas to percentages.
		Building result = ScriptableObject.CreateInstance("Building") as Building;
		// Unity's integer Random.Range excludes its maximum, so the +1 makes maxRooms itself
		// reachable. With min 3 and max 5, the results are 3, 4 or 5.
		int numRooms = Random.Range(bld.minRooms, bld.maxRooms+1);
		// Number of rooms to drop from the template's room list to reach numRooms.
		int eliminate = bld.rooms.Count - numRooms;
		
		result.init(
			bld.buildingIndex,
			bld.buildingName, 
			bld.bonusLevel,
			bld.forceMode,
			bld.wallObjs,
			bld.doorLength, 
			bld.windowLength, 
			bld.windowSpaceNeeded, 
			bld.placeDoors,
			bld.floorTex, 
			bld.ceilingTex, 
			bld.wallTexs, 
			bld.backgroundObj, 
			bld.skybox, 
			bld.tBoxMesh, 
			bld.tBoxOutline, 
			bld.tBoxOpenMesh, 
			bld.tBoxOpenOutline,
			bld.width,
			bld.height,
			bld.gameTimer,
			bld.minRooms,
			bld.maxRooms,
			bld.rooms,
			bld.roomAreas,
			bld.roomImportance,
			bld.backgroundMusic);
		
		// Each room below maxRooms takes 15 percent of the template height and width. With
		// maxRooms 6, numRooms 4 and height 40, the result is 40 - 2 × 6 = 28.
		result.height = (int)((float)result.height - ((float)(bld.maxRooms-numRooms)*(0.15f*(float)result.height)));
		result.width = (int)((float)result.width - ((float)(bld.maxRooms-numRooms)*(0.15f*(float)result.width)));

		// Remove rooms based on minimum importance.
		
		int minVal = 10;
		
		// Searches for rooms with importance 10 first, then lower values, and removes the first
		// match each time until enough rooms are gone. The three room lists are removed at the
		// same index so they stay aligned.
		while(eliminate > 0)
		{
			int indx = result.roomImportance.IndexOf(minVal); // Get next least important room
			if (indx != -1)
			{
				result.rooms.RemoveAt(indx);
				result.roomAreas.RemoveAt(indx);
				result.roomImportance.RemoveAt(indx);
				eliminate--;
			}
			else
			{
				minVal--;
			}
		
		}
		
		// Only logs the mismatch; the building is still returned.
		if (result.rooms.Count != numRooms)
		{
			Debug.Log("Error! Room counts don't match up!");
		}
		
		// Calculate the rest of the area for the rooms
		
		int restOfArea = 0;
		// Sums the surviving rooms' area shares so they can be brought back to a total of 100.
		for(int i = 0; i < result.rooms.Count; i++)
		{
			restOfArea += result.roomAreas[i];
		}
		if (restOfArea != 100)
		{
			for(int i = 0; i < result.rooms.Count; i++)
			{
				// Each share is divided by restOfArea / 100 and rounded. Remaining shares of 30,
				// 20 and 10 (sum 60) become 50, 33 and 17.
				result.roomAreas[i] = (int)Mathf.Round((float)result.roomAreas[i]*1f/((float)restOfArea*1f/100f));
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// In-place Fisher–Yates shuffle. Each position i swaps with a random index from i to Count - 1
	/// (the upper bound is excluded), and the same list object is returned. The other ShuffleList
	/// overloads repeat this for their element types.
	/// </summary>
	public List<Building> ShuffleList(List<Building> list)
	{
		for(int i = 0; i < list.Count; i++)
		{
			Building tmp = list[i];
			int randomIndex = Random.Range(i, list.Count);
			
			list[i] = list[randomIndex];
			list[randomIndex] = tmp;
		}
		
		return list;
	}
	
	/// <summary>
	/// Used by GeneratePhotoList to shuffle the photo textures of each orientation.
	/// </summary>
	public List<Texture2D> ShuffleList(List<Texture2D> list)
	{
		for(int i = 0; i < list.Count; i++)
		{
			Texture2D tmp = list[i];
			int randomIndex = Random.Range(i, list.Count);
			
			list[i] = list[randomIndex];
			list[randomIndex] = tmp;
		}
		
		return list;
	}

	/// <summary>
	/// Used for the run's bonus-key order. Because it shuffles in place, bonusKeys2 itself is
	/// reordered too.
	/// </summary>
	public List<string> ShuffleList(List<string> list)
	{
		for(int i = 0; i < list.Count; i++)
		{
			string tmp = list[i];
			int randomIndex = Random.Range(i, list.Count);
			
			list[i] = list[randomIndex];
			list[randomIndex] = tmp;
		}
		
		return list;
	}
	
	/// <summary>
	/// Used by GenerateEventList. The result decides which event sits at index 0 for StartEvent.
	/// </summary>
	public List<SpecialEvent> ShuffleList(List<SpecialEvent> list)
	{
		for(int i = 0; i < list.Count; i++)
		{
			SpecialEvent tmp = list[i];
			int randomIndex = Random.Range(i, list.Count);
			
			list[i] = list[randomIndex];
			list[randomIndex] = tmp;
		}
		
		return list;
	}
	
	public List<GameObject> ShuffleList(List<GameObject> list)
	{
		for(int i = 0; i < list.Count; i++)
		{
			GameObject tmp = list[i];
			int randomIndex = Random.Range(i, list.Count);
			
			list[i] = list[randomIndex];
			list[randomIndex] = tmp;
		}
		
		return list;
	}
	
	public void OnEnable()
	{
		// The Steam callback is registered only when Steam started, so without Steam the overlay
		// never pauses the game.
		if (SteamManager.Initialized)
		{
			gameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
		}
	}
	
	/// <summary>
	/// Preinitializes everything that needs to be prepared ahead of time.
	/// </summary>
	
	public void PreInitialize()
	{
		// Destroy loading screen
		
		if (currLoadingScreen != null)
		{
			// Removes the overlay shown during generation. When generation was skipped there is
			// none, hence the null check.
			Destroy(currLoadingScreen);
		}
		
		// Set up object spawn height tiers
		
		float spawnDif = objHeightBounds.y - objHeightBounds.x;
		// Splits the spawn height range into three equal bands by moving each bound one third
		// inward.
		objHeightTiers.x = objHeightBounds.x + spawnDif/3;
		objHeightTiers.y = objHeightBounds.y - spawnDif/3;
		
		// Play background music
		if (isTutorial)
		{
			// The tutorial's music comes from its TutorialObject. Generated levels use the current
			// building's track.
			audioSourceMusic.clip = ((Tutorial) GameObject.Find("TutorialObject").GetComponent(typeof(Tutorial))).backgroundMusic;
		}
		else if (!dontGenerate)
		{
			audioSourceMusic.clip = LevelManager.currBuilding.backgroundMusic;
		}
		audioSourceMusic.Play();
		
		// Stored volumes run from 0 to 10 with 10 as the default, so a stored 7 becomes 0.7.
		audioControl.UpdateVolumes((float)PlayerPrefs.GetInt("MusicVolume", 10)*(1f/10f), (float)PlayerPrefs.GetInt("EffectsVolume", 10)*(1f/10f));
		
		if (!dontGenerate)
		{
			// Captured once so that a failed transition box placement can be logged with a
			// timestamped file name.
			System.DateTime t = System.DateTime.Now;
			
			// Set meshes beforehand
			
			tBoxMesh = LevelManager.currProg[LevelManager.progInd].tBoxMesh;
			tBoxOutline = LevelManager.currProg[LevelManager.progInd].tBoxOutline;
			tBoxOpenMesh = LevelManager.currProg[LevelManager.progInd].tBoxOpenMesh;
			tBoxOpenOutline = LevelManager.currProg[LevelManager.progInd].tBoxOpenOutline;
			
			// Asks the generator to place the transition box inside the spawn room area. A null
			// result means no spot was found.
			tBox = bGen.PlaceFurniturePiece(new Room.Furniture(transitionBox, 10, false, 100, 1), bGen.spawnTB, null, 1000);
			if(tBox == null)
			{
				// Writes a timestamped text file in persistentDataPath with the start seed, so the
				// failing layout can be reproduced.
				string fileStr = Application.persistentDataPath + "/" + t.Year  + "-" + t.Month + "-" + t.Day + "_" + t.Hour + "." + t.Minute + "." + t.Second + "_NoTransitionBox_Seed.txt";
				StreamWriter log = File.CreateText(fileStr);
				
				log.WriteLine(t.Year + "-" + t.Month + "-" + t.Day + " at " + t.Hour + ":" + t.Minute + ":" + t.Second);
				log.WriteLine("Transition box didn't spawn.");
				log.WriteLine(LevelManager.startSeed.ToString());
				log.Close();
				
				Debug.Log("Transition Box didn't spawn! Seed: " + LevelManager.actualSeed.ToString());
				
				// Put it in the middle of the spawn room instead
				tBox = (GameObject)Instantiate(transitionBox, new Vector3(bGen.spawnTB.center.x, 0, -bGen.spawnTB.center.y), transitionBox.transform.rotation);
			}
			
			// Set meshes
		
			((TransitionBox)tBox.transform.Find("BoxTrigger").gameObject.GetComponent(typeof(TransitionBox))).SetMeshes(tBoxMesh, tBoxOutline);
		
			// Set transition box to open in litterbox mode
		
			if (LevelManager.isLitterbox) ((TransitionBox)tBox.transform.Find("BoxTrigger").gameObject.GetComponent(typeof(TransitionBox))).UnlockBox(tBoxOpenMesh, tBoxOpenOutline);
		}
		
		// Reapplies the run's current time scale, since the previous level may have ended with
		// time frozen.
		Time.timeScale = LevelManager.currTimeScale;
		
		if (forceSpawnObj != null) 
		{
			// Debug override of where the player and intro cat appear.
			LevelManager.spawnObj = forceSpawnObj; // DEBUG
		}
		
		// Marks the point where the box, music and time scale are ready.
		preInitialized = true;
		
		
		// Handle what kind of cat animation to spawn, if any

		if (isTutorial || (LevelManager.completedBuildings == 0 && LevelManager.mainMenuLaunched))
		{
			// The intro spin plays only in the tutorial or on the first building of a run started
			// from the main menu. In every other case the game initializes at once, and this
			// branch does not call InitializeGame.
			Renderer spawnRenderer = ((Renderer)LevelManager.spawnObj.GetComponent(typeof(Renderer)));
			// The cat stands at the spawn marker lowered by its renderer's half-height, so it sits
			// at the bottom of the marker's bounds.
			spawnedCat = SpawnCatAnimation(new Vector3(LevelManager.spawnObj.transform.position.x,LevelManager.spawnObj.transform.position.y-spawnRenderer.bounds.extents.y,LevelManager.spawnObj.transform.position.z),
			   LevelManager.spawnObj.transform.rotation, string.Empty);
			Collider catCollider = (Collider)spawnedCat.GetComponent(typeof(Collider));
			
			// The spin camera is placed at 83 percent of the cat's collider height, roughly at
			// head level.
			spinCamera = (GameObject)Instantiate(spinCamera, new Vector3(spawnedCat.transform.position.x, spawnedCat.transform.position.y + (catCollider.bounds.size.y*0.83f), spawnedCat.transform.position.z), LevelManager.spawnObj.transform.rotation);
			
			if (!isTutorial)
			{
				spinUI = (GameObject)Instantiate(spinUI, new Vector3(spawnedCat.transform.position.x, -5, spawnedCat.transform.position.z), Quaternion.identity);
				// Picks random intro lines. Update's debug key 3 cycles them, wrapping at the list
				// ends.
				currMotive = Random.Range(0, introMotives.motives.Count);
				currDirective = Random.Range(0, introMotives.directives.Count);
				
				UILabel motivationLabel = (UILabel)GameObject.Find("MotivationLabel").GetComponent(typeof(UILabel));
				motivationLabel.text = Localization.Get("Motive" + currMotive.ToString()) +
					"\n" +
						Localization.Get("Directive" + currDirective.ToString());
			}
			else
			{
				spinUI = (GameObject)Instantiate(spinUI, new Vector3(spawnedCat.transform.position.x, -5, spawnedCat.transform.position.z), Quaternion.identity);
				
				UILabel motivationLabel = (UILabel)GameObject.Find("MotivationLabel").GetComponent(typeof(UILabel));
				motivationLabel.text = Localization.Get("TutStart");
			}
			
			// The UI camera is the first child of the spin UI, and input code reaches it through
			// GameManager.currUICamera.
			GameManager.currUICamera = spinUI.transform.GetChild(0).gameObject;
		}
		else
		{
			InitializeGame();
		}

	}
	
	/// <summary>
	/// Initializes the game's remaining stuff.
	/// </summary>
	
	public void InitializeGame()
	{
		
		if(isTutorial)
		{
			// The tutorial has no generated game mode, so one is built here as mode 5 whose target
			// is every child of PhysObjs, counted per prefab name.
			Tutorial tutObj = (Tutorial)GameObject.Find("TutorialObject").GetComponent(typeof(Tutorial));
			Transform physObjs = GameObject.Find("PhysObjs").transform;
			LevelManager.currGameMode = ScriptableObject.CreateInstance("GameMode") as GameMode;
			LevelManager.currGameMode.mode = 5;
			// One point per tutorial object. Mode 5 scoring adds each hit's numVal toward this
			// number.
			LevelManager.currGameMode.targetNum = physObjs.childCount;
			LevelManager.currGameMode.targetObjDict = new Dictionary<string, int>();
			
			for(int i = 0; i < physObjs.childCount; i++)
			{
				string objName = physObjs.GetChild(i).gameObject.name;
				// Instance names are trimmed at "(Clone)" so copies group under the prefab name.
				// Two "Vase(Clone)" and one "Lamp" give {Vase: 2, Lamp: 1} with target 3.
				if(objName.Contains("(Clone)")) objName = objName.Substring(0, objName.IndexOf("(Clone)"));
				if(!LevelManager.currGameMode.targetObjDict.ContainsKey(objName))
				{
					LevelManager.currGameMode.targetObjDict.Add(objName, 1);
				}
				else
				{
					LevelManager.currGameMode.targetObjDict[objName] = LevelManager.currGameMode.targetObjDict[objName] + 1;
				}
			}
			
			// The tutorial's box meshes come from its TutorialObject, not from a building.
			tBoxMesh = tutObj.boxMesh;
			tBoxOutline = tutObj.boxOutline;
			tBoxOpenMesh = tutObj.boxOpenMesh;
			tBoxOpenOutline = tutObj.boxOpenOutline;
			
			// The tutorial scene's own transition box is found by name, since nothing is placed
			// for it.
			tBox = GameObject.Find("Transition Box");
			
			((TransitionBox)tBox.transform.Find("BoxTrigger").gameObject.GetComponent(typeof(TransitionBox))).SetMeshes(tBoxMesh, tBoxOutline);
		}
		// Player and game state
		
		if (!dontGenerate || isTutorial)
		if (isTutorial || (LevelManager.completedBuildings == 0 && LevelManager.mainMenuLaunched))
		{
			// Removes the intro cat, camera and UI. The condition repeats the one that created
			// them in PreInitialize.
			Destroy(spawnedCat); // Destroy animation cat
			Destroy(spinCamera); // Destroy spin cam
			Destroy(spinUI);
		}
		
		// Only generated levels have a Doors object.
		if(!dontGenerate) doors = GameObject.Find("Doors");

		// Instantiate the player character
		
		currGameState = GameStates.MAIN;
		// Only the spawn marker's yaw is used, so the player always starts upright.
		playerObj = (GameObject)Instantiate(playerPrefab, LevelManager.spawnObj.transform.position, Quaternion.Euler(0, LevelManager.spawnObj.transform.rotation.eulerAngles.y, 0));
		playerRB = playerObj.GetComponent(typeof(Rigidbody)) as Rigidbody;
		// Instantiated objects get "(Clone)" appended, so the name is set explicitly to a fixed
		// value.
		playerObj.name = "FPSController(Clone)";
		playerCamera = playerObj.transform.Find("Main Camera").gameObject.GetComponent(typeof(Camera)) as Camera;
		
		// Set up UI
		
		playerUI = playerObj.GetComponent(typeof(PlayerUI)) as PlayerUI;
		// From here on, UI input goes through the player's own menu camera.
		GameManager.currUICamera = playerUI.menuCamera.gameObject;
		
		if(GameManager.achievementNotification == null)
		{
			// Only the first RoomManager to run sets this, and later scenes keep the existing
			// notification object.
			GameManager.achievementNotification = achNotif;
		}
		
		// Set the paw texture of the current cat
		MeshRenderer catRend = (MeshRenderer)(playerObj.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent(typeof(MeshRenderer)));
		
		// The paw model is the first great-grandchild of the player. GoalReached reads SwatPaw
		// from the same path and PreEndGame destroys it.
		catRend.material.mainTexture = LevelManager.currCat.pawTex;
		
		if (isTutorial)
		{
			Tutorial tutorialObj = (Tutorial)GameObject.Find("TutorialObject").GetComponent(typeof(Tutorial));
			
			// Hands the player's tutorial prompt sprites to the tutorial script. Its tweens are
			// cached before the first input sprite update.
			tutorialObj.moveUpSprite = playerUI.tutMoveUp;
			tutorialObj.moveDownSprite = playerUI.tutMoveDown;
			tutorialObj.moveLeftSprite = playerUI.tutMoveLeft;
			tutorialObj.moveRightSprite = playerUI.tutMoveRight;
			tutorialObj.lookUpSprite = playerUI.tutLookUp;
			tutorialObj.lookDownSprite = playerUI.tutLookDown;
			tutorialObj.lookLeftSprite = playerUI.tutLookLeft;
			tutorialObj.lookRightSprite = playerUI.tutLookRight;
			tutorialObj.jumpSprite = playerUI.tutJump;
			tutorialObj.swatLeftSprite = playerUI.tutSwatLeft;
			tutorialObj.swatRightSprite = playerUI.tutSwatRight;
			
			tutorialObj.CacheTweens();
			
			tutorialObj.UpdateInputSprites(0);
		}
		
		// Set up options menu UI
		
		optionsPanel = playerUI.optionsPanelDesktop; // Desktop options panel only for now
		playerUI.optionsPanelConsole.SetActive(false);
		
		// Adds every pooled audio source to the volume controller so the effects volume applies to
		// them.
		for(int i = 0; i < audioPool.Count; i++)
		{
			audioControl.sfxPlayers.Add((AudioSource)audioPool[i].GetComponent(typeof(AudioSource)));
		}
		
		OptionsPanel op = (OptionsPanel)optionsPanel.GetComponent(typeof(OptionsPanel));
		// The options panel controls both this scene's volumes and the player's own audio
		// controller.
		op.audioControllers.Add(audioControl);
		op.audioControllers.Add((AudioSourceControl)playerObj.GetComponent(typeof(AudioSourceControl))); // Player zap audio also has volume control
		ControlManager.optionsScript = op;
		
		// Volumes are applied again now that the pooled sources and player audio are registered.
		audioControl.UpdateVolumes((float)PlayerPrefs.GetInt("MusicVolume", 10)*(1f/10f), (float)PlayerPrefs.GetInt("EffectsVolume", 10)*(1f/10f));
		
		// Looks the camera up by the name "Main Camera" so the options panel can change look
		// settings live.
		Camera mainCamera = (Camera)GameObject.Find("Main Camera").gameObject.GetComponent(typeof(Camera));
		op.cameraLook = ((SimpleSmoothMouseLook)mainCamera.GetComponent(typeof(SimpleSmoothMouseLook)));

		// Run initial UI updates
		
		playerUI.timerLabel.text = timerDisplay;
		// The HUD starts with an empty progress bar and with the end, complete and upgrade panels
		// closed.
		playerUI.progressBar.value = 0;
		playerUI.preEndGame.SetActive(false);
		playerUI.roomComplete.SetActive(false);
		playerUI.upgradePanel.SetActive(false);
		// Keeps all tickers on one row.
		playerUI.tickerGrid.maxPerLine = 10; // Because we don't want a second line of tickers appearing
		
		UIEventListener.Get(playerUI.resumeButton).onClick = delegate { ResumeClicked(); };
		UIEventListener.Get(playerUI.quitButton).onClick = delegate { QuitClicked(); };
		// In litterbox mode the end button returns to the menu with the litterbox options open.
		// Otherwise it reloads the scene for the next building.
		if (!LevelManager.isLitterbox) UIEventListener.Get(playerUI.endGameNextButton).onClick = delegate { ReplayClicked(); };
		else
		{
			LevelManager.currGUIState = LevelManager.GUIStates.LITTERBOXOPTIONS;
			UIEventListener.Get(playerUI.endGameNextButton).onClick = delegate { MainMenuClicked(); };
		}
		playerUI.endGameNextButtonLabel.text = "Next";
		UIEventListener.Get(GameObject.Find("OptionsBackButton")).onClick = delegate { OptionsBackClicked(); };
		
		// DEMO: ADDITIONAL BUTTONS REMOVED
		if(!LevelManager.demoBuild)
		{
			// Demo builds turn the options button into a restart button and remove the bug and
			// feedback buttons.
			UIEventListener.Get(playerUI.optionsButton).onClick = delegate { OptionsClicked(); };
			UIEventListener.Get(playerUI.bugButton).onClick = delegate { BugButtonClicked(); };
			UIEventListener.Get(playerUI.feedbackButton).onClick = delegate { FeedbackButtonClicked(); };
		}
		else
		{
			UIEventListener.Get(playerUI.optionsButton).onClick = delegate { RestartClicked(); };
			UILabel optionsLabel = (UILabel)GameObject.Find("OptionsLabel").GetComponent(typeof(UILabel));
			optionsLabel.text = "Restart";
			Destroy(playerUI.bugButton);
			Destroy(playerUI.feedbackButton);
		}
		// Tutorials and non-generated levels have no seed worth saving.
		if (isTutorial || dontGenerate)
		{
			playerUI.saveLevelButton.SetActive(false);
			playerUI.saveLevelPreview.SetActive(false);
			
		}
		else
		{
			((SavedLevelButton)playerUI.saveLevelPreview.GetComponent(typeof(SavedLevelButton))).SetButtonValues(LevelManager.currBuilding.buildingIndex, LevelManager.actualSeed);
			// A saved litterbox level that was loaded cannot be saved again.
			if (LevelManager.isLitterbox && LevelManager.loadedSavedLevel)
			{
				playerUI.saveLevelButton.SetActive(false);
			}
			else
			{
				UIEventListener.Get(playerUI.saveLevelButton).onClick = delegate { SaveCurrentLevel(); };
				
				UILabel saveLabel = (UILabel)playerUI.saveLevelButton.transform.GetChild(0).gameObject.GetComponent(typeof(UILabel));
				saveLabel.text = Localization.Get("EndSaveLevel");
				// Records the building index and actual seed now, so SaveCurrentLevel stores this
				// layout.
				currLevelData = new SavedLevels.LevelData(LevelManager.currBuilding.buildingIndex, LevelManager.actualSeed);
			}
		}
		
		// Fills the pause screen's stat bars from the current movement, jump and swat mods.
		UpdatePawseStats();

		// Add player's current upgrades
		
		foreach(Collectible coll in LevelManager.currUpgrades)
		{
			// Icons for upgrades carried over from earlier buildings. ShowUpgradeText adds new
			// ones as they are collected.
			GameObject tempUpIcon = NGUITools.AddChild(playerUI.upgradeGrid.gameObject, upgradeSprite.gameObject);
			((UISprite)tempUpIcon.GetComponent(typeof(UISprite))).spriteName = coll.collName;
			
			playerUI.upgradeGrid.Reposition();
		}

		// Hide ALL UI

		ShowHUD(false);
		// The pause and end screens start hidden; PauseGame and EndGame show them.
		HidePause();
		HideEndGame();
		playerUI.eventPanel.SetActive(false);
		
		if (LevelManager.isLitterbox)
		{
			// Litterbox mode has no high-value or secondary objectives, so those widgets are
			// hidden and the timer shows the mode name.
			playerUI.highValObjSpr.gameObject.SetActive(false);
			playerUI.secObjBG.gameObject.SetActive(false);
			playerUI.scoreLabel.text = "0";
			playerUI.timerLabel.text = Localization.Get("LBMode");
		}
		if(isTutorial)
		{
			playerUI.timerLabel.text = Localization.Get("TutTitle");
			playerUI.tutorialPanel.SetActive(true);
		}
		else
		{
			playerUI.tutorialPanel.SetActive(false);
		}
		
		// The first event prompt becomes due 60 to 89 seconds in. The tutorial has no events.
		if (!isTutorial) eventStartTimer = Random.Range(60, 90); // 1:00-1:30
		
		// Both start hidden; StartGameMode shows the score panel and, for modes other than 0, the
		// pregame card.
		playerUI.scorePanel.SetActive(false);
		
		playerUI.preGame.SetActive(false);
		
		if (!isTutorial)
		{
			// The level timer comes from the game mode. Demo builds cap it at 300 seconds, which
			// is five minutes.
			if (!LevelManager.demoBuild) gameTimer = LevelManager.currGameMode.gameTimer;
			else gameTimer = Mathf.Min(LevelManager.currGameMode.gameTimer, 300f);
			timerDisplay = Localization.Get("Time") + ": " + GetTimeString(gameTimer);
		}
		// Starts the combo at factor 1, since floor(9 / 9) = 1.
		scoreMultiplier = multiplierIncrement;
		
		Time.timeScale = LevelManager.currTimeScale;
		// PreEndGame divides the physics step by 4 for the slow-motion end, so it is restored
		// here.
		Time.fixedDeltaTime = 0.02f;
		// Skipped only for non-generated, non-tutorial scenes, which have no game mode to start.
		if (!dontGenerate || isTutorial) StartGameMode(LevelManager.currGameMode);
		
		// Set up objective text
		
		if (!LevelManager.isLitterbox)
		{
			if(!isTutorial)
			{
				// Shows the high-value object and its worth. In the money mode the worth is
				// formatted through the "ScoreCurrency" text with "#" replaced, so a multiplier of
				// 500 shows as that currency string.
				playerUI.highValObjSpr.spriteName = LevelManager.currGameMode.highValObj;
				int multi = 0;
				GameObject hValObj = null;
				hValObj = GameObject.Find(LevelManager.currGameMode.highValObj);
				
				if (hValObj == null) hValObj = GameObject.Find(LevelManager.currGameMode.highValObj + "(Clone)");
				
				if (LevelManager.currGameMode.mode == GameModes.YarnHoarder)
				{
					multi = LevelManager.currGameMode.valMultiplier;
				}
				else
				{
					multi = LevelManager.currGameMode.valMultiplier;
				}
				playerUI.highValObjPts.text = "= " + (LevelManager.currGameMode.mode != GameModes.YarnHoarder ? multi.ToString("n0") : Localization.Get("ScoreCurrency").Replace("#", multi.ToString("n0")));
				
				playerUI.secObjSpr.spriteName = LevelManager.currGameMode.secTarget;
				// Remaining secondary targets, for example target 5 with 2 already hit shows "x3".
				playerUI.secObjLabel.text = "x" + (LevelManager.currGameMode.secTargetNum - LevelManager.currGameMode.currSecNum).ToString("n0");
				
				// Set up pregame text
				
				playerUI.preGameHiValSpr.spriteName = LevelManager.currGameMode.highValObj;
				playerUI.preGameHiValPts.text = "= " + (LevelManager.currGameMode.mode != GameModes.YarnHoarder ? multi.ToString("n0") : Localization.Get("ScoreCurrency").Replace("#", multi.ToString("n0")));
				
				playerUI.preGameBonusSpr.spriteName = LevelManager.currGameMode.secTarget;
				playerUI.preGameBonusLabel.text = "x" + LevelManager.currGameMode.secTargetNum;

				// Mode 4 has no high-value object, so its widgets are hidden.
				if(LevelManager.currGameMode.mode == 4)
				{
					playerUI.valObjWidget.SetActive(false);
					playerUI.preGameValObj.SetActive(false);
				}
			}
		}
		if (isTutorial)
		{
			playerUI.secObjBG.gameObject.SetActive(false);
			playerUI.preGameValObj.SetActive(false);
			playerUI.preGameBonusObj.SetActive(false);
		}
		// Debug option that hides the main HUD and timer for the whole level.
		if (hideHUD)
		{
			GameObject.Find("MainHUD").SetActive(false);
			GameObject.Find("TimerUI").SetActive(false);
		}
		
		// Done initializing
		
		initialized = true;
		
		// Frees assets left over from generation and the previous level.
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Update is called every frame, if the MonoBehaviour is enabled.
	/// </summary>
	
	public void Update()
	{
		// Reading the active device each frame lets pause and scroll input follow whichever
		// controller was used last.
		currDevice = InputManager.ActiveDevice;
		
		// Press F11 or Alt + Enter to set to windowed/fullscreen mode
		
		if(Input.GetKeyDown(KeyCode.F11) || ((Input.GetKey(KeyCode.RightAlt) || Input.GetKey(KeyCode.LeftAlt)) && Input.GetKeyDown(KeyCode.Return)))
		{
			// Toggles fullscreen and stores the choice. When nothing is stored, the current screen
			// state is the default.
			if(PlayerPrefs.GetInt("Fullscreen", (Screen.fullScreen ? 1 : 0)) == 1)
			{
				Screen.fullScreen = false;
				PlayerPrefs.SetInt("Fullscreen", 0);
			}
			else
			{
				Screen.fullScreen = true;
				PlayerPrefs.SetInt("Fullscreen", 1);
			}
			
			// Refreshes the options panel so its fullscreen control matches the new state.
			if(ControlManager.optionsScript != null)
			{
				ControlManager.optionsScript.GetOptionPrefs();
				ControlManager.optionsScript.UpdateLabels();
			}
		}
		
		// Debug shortcuts that work only in the editor or in development builds.
		if(Application.isEditor || Debug.isDebugBuild)
		{
			// TEST: Debug object respawn key
			
			if(Input.GetKeyDown(KeyCode.L))
			{

				// Debug key L moves the player back to the spawn marker.
				playerObj.transform.position = LevelManager.spawnObj.transform.position;

			}
			
			// TEST: Debug speedup
			
			if(Input.GetKeyDown(KeyCode.G))
			{
				// Holding G runs the game at ten times the current scale, and releasing it
				// restores the scale.
				Time.timeScale = 10 * LevelManager.currTimeScale;
			}
			else if (Input.GetKeyUp(KeyCode.G))
			{
				Time.timeScale = LevelManager.currTimeScale;
			}
			
			// TEST: End level
			
			if(Input.GetKeyDown(KeyCode.I))
			{
				GoalReached();
			}

			// TEST: Quick almost end
			
			if(Input.GetKeyDown(KeyCode.P))
			{
				// Leaves three points to the target so the goal can be tested quickly.
				LevelManager.currGameMode.currNum = LevelManager.currGameMode.targetNum - 3;
			}
			
			// TEST: Add time
			
			if(Input.GetKeyDown(KeyCode.T))
			{
				gameTimer = gameTimer + 60;
			}
			
			// TEST: Quick EOL
			
			if(Input.GetKeyDown(KeyCode.Y))
			{
				// Sets the timer to 35 seconds, just above the 30-second warning threshold.
				gameTimer = 35;
			}
			
			// TEST: Spawn upgrade
			
			if(Input.GetKeyDown(KeyCode.K))
			{
				if(forceColl == null)
				{
					// With no forced collectible, SpawnCollectible takes the next one from the
					// upgrade pool.
					SpawnCollectible(playerObj.transform.position + 2*playerObj.transform.forward.normalized, null, (int)BonusCollType.UPGRADE, true);
				}
				else
				{
					SpawnCollectible(playerObj.transform.position + 2*playerObj.transform.forward.normalized, forceColl, (int)BonusCollType.UPGRADE, true);
				}
			}
			
			// TEST: Spawn power-up
			
			if(Input.GetKeyDown(KeyCode.J))
			{
				SpawnCollectible(playerObj.transform.position + 2*playerObj.transform.forward.normalized, null, (int)BonusCollType.POWERUP, true);
			}
			
			// TEST: Stopping/Resuming camera spin
			
			if(spinCamera != null)
			{
				// After key 3 freezes the intro spin, the spin speed returns to 2 once three
				// seconds pass.
				if(spinStopTimer > 0)
				{
					spinStopTimer -= Time.deltaTime;
				}
				else
				{
					spinStopTimer = 0;
					((AnimateCameraSpin)spinCamera.GetComponent(typeof(AnimateCameraSpin))).speed = 2;
				}
			}
			
			if(!initialized && spinUI != null)
			{
				if(Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3))
				{
					// Both indices wrap to 0 after the last entry. The label is redrawn and the
					// spin paused so the text can be read.
					currMotive = currMotive == introMotives.motives.Count-1 ? 0 : currMotive+1;
					currDirective = currDirective == introMotives.directives.Count-1 ? 0 : currDirective+1;
				
					UILabel motivationLabel = (UILabel)GameObject.Find("MotivationLabel").GetComponent(typeof(UILabel));
					motivationLabel.text = Localization.Get("Motive" + currMotive.ToString()) +
						"\n" +
							Localization.Get("Directive" + currDirective.ToString());
				
					spinStopTimer = 3;
					((AnimateCameraSpin)spinCamera.GetComponent(typeof(AnimateCameraSpin))).speed = 0;
				}
			}
			
			// TEST: Events
			
			if(Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4))
			{
				// Any running event is stopped and removed first, so key 4 moves straight to the
				// next event in the queue.
				if(inEvent)
				{
					StopEvent();
				}
				
				if(LevelManager.currEvents.Count > 0)
				{
					StartEvent(LevelManager.currEvents[0]);
				}
			}
			
			// TEST: Language
			
			if(Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1))
			{
				// Switches the localization language. Before initialization the intro label's font
				// is swapped and its text redrawn; afterwards only the timer label's font is
				// swapped.
				Localization.language = "English";

				if (!initialized)
				{
					UILabel motivationLabel = (UILabel)GameObject.Find("MotivationLabel").GetComponent(typeof(UILabel));
					motivationLabel.bitmapFont.replacement = LevelManager.languageList[0];
					if(isTutorial)
					{
						motivationLabel.text = Localization.Get("TutStart");
					}
					else
					{
						motivationLabel.text = Localization.Get("Motive" + currMotive.ToString()) +
							"\n" +
								Localization.Get("Directive" + currDirective.ToString());
					}
				}
				else
				{
					playerUI.timerLabel.bitmapFont.replacement = LevelManager.languageList[0];
				}
			}
			if(Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
			{
				Localization.language = "Japanese";

				if (!initialized)
				{
					UILabel motivationLabel = (UILabel)GameObject.Find("MotivationLabel").GetComponent(typeof(UILabel));
					motivationLabel.bitmapFont.replacement = LevelManager.languageList[1];
					if(isTutorial)
					{
						motivationLabel.text = Localization.Get("TutStart");
					}
					else
					{
						motivationLabel.text = Localization.Get("Motive" + currMotive.ToString()) +
							"\n" +
								Localization.Get("Directive" + currDirective.ToString());
					}
				}
				else
				{
					playerUI.timerLabel.bitmapFont.replacement = LevelManager.languageList[1];
				}
			}
			
			if(Input.GetKeyDown(KeyCode.Alpha5) || Input.GetKeyDown(KeyCode.Keypad5))
			{

				// Debug keys 5 to 8 spawn the first four bonus keys, two units ahead of the player
				// and 1.5 units up.
				Instantiate(Resources.Load("Keys/" + debugKeyNames[0]) as GameObject,
				            playerObj.transform.position + 2*playerObj.transform.forward.normalized + 1.5f*Vector3.up,
				            Quaternion.Euler(-90, 0, 0));
			}
			
			if(Input.GetKeyDown(KeyCode.Alpha6) || Input.GetKeyDown(KeyCode.Keypad6))
			{

				Instantiate(Resources.Load("Keys/" + debugKeyNames[1]) as GameObject,
				            playerObj.transform.position + 2*playerObj.transform.forward.normalized + 1.5f*Vector3.up,
				            Quaternion.Euler(-90, 0, 0));
			}
			
			if(Input.GetKeyDown(KeyCode.Alpha7) || Input.GetKeyDown(KeyCode.Keypad7))
			{

				Instantiate(Resources.Load("Keys/" + debugKeyNames[2]) as GameObject,
				            playerObj.transform.position + 2*playerObj.transform.forward.normalized + 1.5f*Vector3.up,
				            Quaternion.Euler(-90, 0, 0));
			}
			
			if(Input.GetKeyDown(KeyCode.Alpha8) || Input.GetKeyDown(KeyCode.Keypad8))
			{

				Instantiate(Resources.Load("Keys/" + debugKeyNames[3]) as GameObject,
				            playerObj.transform.position + 2*playerObj.transform.forward.normalized + 1.5f*Vector3.up,
				            Quaternion.Euler(-90, 0, 0));
			}
			
			// TEST: Force second event
			
			if(Input.GetKeyDown(KeyCode.U))
			{
				// The forced event is inserted at index 0 because StartEvent and StopEvent work on
				// the head of the queue.
				LevelManager.currEvents.Insert(0, ScriptableObject.CreateInstance("SpecialEvent") as SpecialEvent);
				LevelManager.currEvents[0].init(forceEvent.eventName, forceEvent.eventText, forceEvent.eventDur, forceEvent.spawnObj, forceEvent.spawnInRoom, forceEvent.spawnX, forceEvent.spawnY, forceEvent.spawnZ, forceEvent.flashy);
				
				StartEvent(LevelManager.currEvents[0]);
			}
			
			// TEST: Unlock Magoo
			
			if(Input.GetKeyDown(KeyCode.N))
			{
				GameManager.UnlockCat("Magoo");
			}
			
			// TEST: Reset tutorial
			
			if(Input.GetKeyDown(KeyCode.B))
			{
				// Clears the tutorial-complete flag in the save data and saves at once.
				GameManager.saveData.statInts["TutorialComplete"] = 0;
				GameManager.SaveData();
			}
			
			// TEST: Hide/Show HUD
			
			if(Input.GetKeyDown(KeyCode.O))
			{
				// Key O toggles the whole HUD; hideHUD records the state so UnpauseGame does not
				// show it again.
				if (!hideHUD)
				{
					HideHUD(true, false);
				}
				else ShowHUD(true);
				
				hideHUD = !hideHUD;
			}
			
			// TEST: Random cat unlock
			
			if(Input.GetKeyDown(KeyCode.V))
			{
				GameManager.UnlockRandomCat();
			}
		}
		
		// Everything below needs the player and UI that InitializeGame creates.
		if (initialized)
		{
			// Timer countdown
		
			if (currGameState == GameStates.MAIN || currGameState == GameStates.INTERMISSION)
			{
				if(LevelManager.currGameMode != null)
				{
					// Relock the cursor on mouse input
						
					if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
					{
						// A click re-locks the cursor only when the last input came from keyboard
						// or mouse, so pad players do not get a captured cursor.
						if(ControlManager.currActions.LastInputType.ToString() == "KeyBindingSource" || ControlManager.currActions.LastInputType.ToString() == "MouseBindingSource")
						{
							Cursor.visible = false;
							Cursor.lockState = CursorLockMode.Locked;
						}
					}
					
					// Modes 0 (litterbox) and 5 (tutorial) have no countdown, and the countdown
					// stops once the goal is done.
					if(LevelManager.currGameMode.mode != 0 && LevelManager.currGameMode.mode != 5 && !done)
					{
						// Clamped so the timer never shows a negative value.
						gameTimer = Mathf.Max(gameTimer - Time.deltaTime, 0);
						
						// Game over when time runs out
						
						if (gameTimer <= 0)
						{

							// Time ran out. PreEndGame sets the PREEND state before its first
							// yield, so this branch does not run again on the next frame.
							gameTimer = 0;
							audioSourceMusic.pitch = 0.8f;
							audioSourceMusic.Play();
							
							// Stop event first
							
							if(inEvent)
							{
								StopEvent();
							}
							
							StartCoroutine(PreEndGame(0));

						}
						
						timerDisplay = Localization.Get("Time") + ": " + GetTimeString(gameTimer);
						playerUI.timerLabel.text = timerDisplay;
						// Under 30 seconds the warning sound and faster music start once, and the
						// label fades between white and red. PingPong at double speed completes
						// one fade cycle per second.
						if (gameTimer <= 30)
						{
							if (!timerAlarmed)
							{
								audioSourceSFX2.clip = timeWarningSound;
								audioSourceSFX2.Play();

								audioSourceMusic.pitch = 1.2f;
								audioSourceMusic.Play();
								
								timerAlarmed = true;
							} 
							playerUI.timerLabel.color = Color.Lerp(new Color(245f/255f, 245f/255f, 245f/255f, 1), new Color(237f/255f, 115f/255f, 117f/255f, 1), Mathf.PingPong(Time.time*2,1));
						}
					}

					// Ticker element timer
					
					for(int i = 0; i < tickerTimerList.Count; i++)
					{
						// Counts down each ticker icon's lifetime while it is above zero.
						if (tickerTimerList[i] > 0) 
						{
							tickerTimerList[i] = tickerTimerList[i] - Time.deltaTime;
						}
					}
					
					// Remove tickers when time is up
					
					for(int i = 0; i < tickerTimerList.Count; i++)
					{
						if (tickerTimerList[i] <= 0)
						{
							// Expired entries are removed from all three parallel lists together,
							// and one icon is taken off the ticker grid.
							tickerTimerList.RemoveAt(i);
							tickerList.RemoveAt(i);
							tickerObjList.RemoveAt(i);
							
							if(playerUI.tickerGrid.transform.childCount > 0)
							{
								NGUITools.Destroy(playerUI.tickerGrid.transform.GetChild(0).gameObject);
							}
							playerUI.tickerGrid.Reposition();
						}
					}
					
					// Time elapsed
					
					durTimer += Time.deltaTime;
					
					// Accumulates play time with the current cat across levels. At 1800 seconds,
					// which is 30 minutes, an achievement and a random cat unlock.
					LevelManager.currCatTime += Time.deltaTime;
					
					// Power-up timer
					
					if(hasPowerUp)
					{
						// When the power-up runs out, the stat mods and time scale are undone, the
						// visual effect is stopped and destroyed, and the pause stats are
						// refreshed.
						if(powerUpTimer > 0) 
						{
							powerUpTimer -= Time.deltaTime;
						}
						else
						{
						
							hasPowerUp = false;
							powerUpTimer = 0;
							LevelManager.RevertMods();
							LevelManager.currTimeScale = 1;

							if(LevelManager.currPowerUpEffect != null)
							{
								if(((PowerUpEffect)LevelManager.currPowerUpEffect.GetComponent(typeof(PowerUpEffect))) != null)
								{
									((PowerUpEffect)LevelManager.currPowerUpEffect.GetComponent(typeof(PowerUpEffect))).StopEffect();
								}
								Destroy(LevelManager.currPowerUpEffect);
							}
							
							Time.timeScale = 1;
							
							// Update pause stats just in case the player is pausing
							UpdatePawseStats();
						}
					}
					
					// Remove event flashy effects if disabled
					
					if(inEvent && LevelManager.currEvents[0].flashy && PlayerPrefs.GetInt("FlashyEffects", 0) == 1)
					{
						// A flashy event is ended early if the FlashyEffects preference is
						// switched to 1 while it runs.
						StopEvent();
					}
					
					if(LevelManager.currCatTime >= 1800 && GameManager.saveData.statInts["A_PLAYTIME_30"] == 0)
					{
						GameManager.saveData.statInts["A_PLAYTIME_30"] = 1;
						GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[9]);
						GameManager.UnlockRandomCat();
					}
					
					if(SteamManager.Initialized && SteamStatsManager.statsValid && LevelManager.currCatTime >= 1800 && !SteamStatsManager.AchievementList[9].achievementAchieved)
					{
						SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[9]);
					}
					
					// Check if any movement key or button is pressed for AFK timer
					
					if(ControlManager.currActions.MoveHoriz.IsPressed || ControlManager.currActions.MoveVert.IsPressed
					   || ControlManager.currActions.LookHoriz.IsPressed || ControlManager.currActions.LookVert.IsPressed
					   || ControlManager.currActions.Jump.WasPressed || ControlManager.currActions.Crouch.WasPressed || ControlManager.currActions.Meow.WasPressed
					   || ControlManager.currActions.SwatForward.WasPressed || ControlManager.currActions.SwatLeft.WasPressed || ControlManager.currActions.SwatRight.WasPressed
					   || ControlManager.currActions.SwatForwardL.WasPressed || ControlManager.currActions.SwatForwardR.WasPressed)
					{
						// Any move or look input held, or any action pressed this frame, resets
						// the idle timer.
						AFKTimer = 0;
					}
					else
					{
						AFKTimer += Time.deltaTime;
					}
					
					// After 60 seconds idle, the idle achievement is recorded locally and, when
					// Steam stats are ready, on Steam.
					if (AFKTimer >= 60 )
					{
						if (GameManager.saveData.statInts["A_AFK_60"] == 0)
						{
							GameManager.saveData.statInts["A_AFK_60"] = 1;
							GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[32]);
						}
						
						if(SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[32].achievementAchieved)
						{
							SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[32]);
						}
					}
				}
			}

			switch (currGameState)
			{
			case GameStates.MAIN:
				
				if(inEvent)
				{
					// Counts the running event down on screen and ends it at zero.
					if (eventTimer > 0)
					{
						eventTimer -= Time.deltaTime;
						playerUI.eventTimerLabel.text = eventTimer.ToString("n0");
					}
					else
					{
						StopEvent();
					}
				}
				
				// Events are scheduled only in regular play: not in the tutorial, not during an
				// event, not after the goal, and not on bonus levels. The queue is refilled when
				// it is empty.
				if (!isTutorial && !inEvent && !done && !LevelManager.currBuilding.bonusLevel)
				{
					if(LevelManager.currEvents.Count == 0)
					{
						GenerateEventList();
					}
					
					if (eventStartTimer > 0)
					{
						eventStartTimer -= Time.deltaTime;
					}
					else
					{
						// Outside litterbox mode an event is offered only if its duration plus 60
						// seconds still fits in the remaining time. The prompt is created once,
						// and StartEvent is not called from here.
						if(LevelManager.isLitterbox || (!LevelManager.isLitterbox && gameTimer > (LevelManager.currEvents[0].eventDur + 60)))
						{
							if(currEventUI == null) 
							{
								currEventUI = NGUITools.AddChild(playerUI.menuCamera.gameObject, eventUI);
								audioSourceSFX2.clip = eventStartSound;
								audioSourceSFX2.Play();
							} // Cache event notification
						}
					}
				}
				
				// Pause game
				
				if (currDevice.MenuWasPressed || Input.GetKeyDown(KeyCode.Escape))
				{
					// Escape or the pad's menu button opens the pause screen during play and
					// intermission.
					PauseGame();
				}
				break;
			
			case GameStates.INTERMISSION:	

				// Pause game
				
				if (currDevice.MenuWasPressed || Input.GetKeyDown(KeyCode.Escape))
				{
					PauseGame();
				}
				break;
			
			case GameStates.PAUSED:
				
				// Unlock cursor and regain the ability to press buttons regardless of input type for the pause menu
				if (!Cursor.visible)
				{
					// While paused, a keyboard or mouse user gets a free cursor and a pad user
					// gets it hidden and locked again, following the latest input type.
					if(ControlManager.currActions.LastInputType.ToString() == "KeyBindingSource" || ControlManager.currActions.LastInputType.ToString() == "MouseBindingSource")
					{
						Cursor.lockState = CursorLockMode.None;
						Cursor.visible = true;
					}
				}
				else if (ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource" && Cursor.visible == true)
				{
					Cursor.lockState = CursorLockMode.Locked;
					Cursor.visible = false;
				}
				
				// Upgrade menu scrolling
				
				if(ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource")
				{
					// Scrolls the upgrade list: the right stick moves it by a quarter of the stick
					// value per frame, and the mouse wheel by its full axis value.
					playerUI.upgradeScrollBar.value-= currDevice.RightStickY.Value*(1.0f/4);
				}
				else
				{
					playerUI.upgradeScrollBar.value-= Input.GetAxis("Mouse ScrollWheel");
				}
				
				// Resume game
				
				if (currDevice.MenuWasPressed || Input.GetKeyDown(KeyCode.Escape))
				{
					UnpauseGame();
				}
				break;
			case GameStates.END:
				
				// The end screen frees the cursor for keyboard and mouse users and keeps it locked
				// for pad users.
				Cursor.lockState = (ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource") ? CursorLockMode.Locked : CursorLockMode.None;
				Cursor.visible = (ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource") ? false : true;
				
				// Tally room scrolling
				
				if(ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource")
				{
					// The tally list scrolls by an eighth of the stick value per frame, or by half
					// of the mouse wheel axis.
					playerUI.endGameScrollBar.value-= currDevice.RightStickY.Value*(1.0f/8);
				}
				else
				{
					playerUI.endGameScrollBar.value-= Input.GetAxis("Mouse ScrollWheel")*(1.0f/2);
				}
				
				break;
			}
		}
	}
	
	/// <summary>
	/// LateUpdate is called every frame, if the MonoBehaviour is enabled.
	/// </summary>
	
	public void LateUpdate()
	{
		// Skips frames before the player exists.
		if(playerObj != null)
			playerPos = playerObj.transform.position;
	}
	
	/// <summary>
	/// Pause related.
	/// </summary>
	
	public void PauseGame()
	{
		// Pausing works only once, after initialization. Time scale 0 freezes every
		// deltaTime-based timer here, including the countdown, combo and events.
		if (initialized && !paused)
		{
			if(ControlManager.currActions.LastInputType.ToString() == "KeyBindingSource" || ControlManager.currActions.LastInputType.ToString() == "MouseBindingSource")
			{
				Cursor.visible = true;
				Cursor.lockState = CursorLockMode.None;
			}
			
			paused = true;
			Time.timeScale = 0;
			// The current state is saved before switching to PAUSED so UnpauseGame can restore it.
			lastGameState = currGameState;
			currGameState = GameStates.PAUSED;
			
			// Hides the HUD and notifications but keeps the timer visible on the pause screen.
			HideHUD(false, true);
			ShowPause();
		}
	}
	
	public void UnpauseGame()
	{
		// Restores the run's time scale rather than 1, because a power-up may have changed it.
		Time.timeScale = LevelManager.currTimeScale;
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
		paused = false;
		currGameState = lastGameState;
		
		// The HUD stays hidden if the debug hide toggle is on.
		if(!hideHUD)
		{
			ShowHUD(false);
		}
		
		HidePause();
	}
	
	/// <summary>
	/// Run all update routines for an object
	/// </summary>
	/// <param name="objName">Name of the object.</param>
	/// <param name="points">Points for hitting the object.</param>
	/// <param name="numVal">Numerical value of an object in the case of categorization.</param>
	public void CountObj(string objName, string objType, int points, int numVal, int dollarVal, Vector3 objPos, Quaternion objRot)
	{
		// Hits that arrive before initialization or after the level ended are ignored entirely,
		// including stats and tickers.
		if (gameOver || !initialized) return;
		
		int isHighPoints = 0;
		
		// Strips "(Clone)" so names match the game mode's object names and dictionary keys.
		if(objName.Contains("(Clone)")) objName = objName.Substring(0, objName.IndexOf("(Clone)")); // Strip "Clone" from object name
		if(objName == LevelManager.currGameMode.highValObj) {isHighPoints = 1;}
		
		
		// One count = one object knock-down + points checks
		
		if(currGameState == GameStates.MAIN)
		{
			switch(LevelManager.currGameMode.mode)
			{
			// Knock down # of objects
			
			case 0:
				
				// Mode 0 (litterbox) adds one point per object. Reaching targetNum relabels the
				// score "Done!" and puts a "Next house!" indicator on the box.
				objectsHit += 1; // ANY object counts
				
				LevelManager.currGameMode.currNum += 1; // All objects count as one point regardless

				if(LevelManager.currGameMode.currNum == LevelManager.currGameMode.targetNum)
				{
					playerUI.scoreLabel.text = "Done! (" + (objectsHit).ToString ("n0") + ")";
					tBoxText = "Next house!";
					tBoxInd = CreateIndicator(tBox.transform, tBoxText, false, new Vector3(0, 3, 0));
				}
				else
				{
					playerUI.scoreLabel.text = objectsHit.ToString ("n0");
				}
				
				// Progress fraction, for example 25 of 100 gives 0.25.
				LevelManager.currGameMode.currPercent = 1f*LevelManager.currGameMode.currNum / (1f*LevelManager.currGameMode.targetNum);
				playerUI.progressBar.value = LevelManager.currGameMode.currPercent;
				playerUI.scoreLabelTween.ResetToBeginning();
				playerUI.scoreLabelTween.PlayForward();
				
				SpawnFallParticle(0, objPos, objRot);
				
				// Checked on the exact count of 2000, so it fires once as the counter passes that
				// value.
				if (LevelManager.currGameMode.currNum == 2000)
				{
					if(GameManager.saveData.statInts["A_LITTERBOX_2000"] == 0)
					{
						GameManager.saveData.statInts["A_LITTERBOX_2000"] = 1;
						GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[5]);
						GameManager.UnlockRandomCat();
					}
					
					if(SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[5].achievementAchieved) SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[5]);
				}
				
				break;
			
			// Points score
			
			case 1:
				
				objectsHit += 1; // ANY object counts
				
				switch(isHighPoints)
				{
				case 0:
					// Mode 1 collects raw points into the combo pot, with high-value objects worth
					// valMultiplier times their points: 10 points with a multiplier of 5 adds 50.
					tempScore += points;
					break;
				case 1:
					tempScore += LevelManager.currGameMode.valMultiplier * points;
					playerUI.valObjTween.ResetToBeginning();
					playerUI.valObjTween.PlayForward();
					break;
				case 2:
					tempScore += 0;
					break;
				default:
					break;
				}
				
				// Each hit raises the combo counter, and the combo label appears from factor x2
				// upward.
				scoreMultiplier += 1;
				
				// Combo timer
				
				if(Mathf.FloorToInt(scoreMultiplier / multiplierIncrement) >= 2)
				{
					playerUI.comboLabel.text = "COMBO! x" + Mathf.FloorToInt(scoreMultiplier / multiplierIncrement);
				}

				// Every hit restarts the half-second window, and a countdown coroutine starts only
				// when none is running.
				comboTimer = 0.5f;
				
				if(!inCombo) StartCoroutine(UpdateComboTimer(objPos));
				
				SpawnFallParticle(isHighPoints, objPos, objRot);

				break;
			
			// Object hit mission (random/small set)
			
			case 2:
			case 6:
				
				objectsHit += 1; // ANY object counts
				
				// Variant 1 leaves the count unchanged. Variant 2 adds the object's numVal, or
				// valMultiplier for the high-value object, capped at targetNum.
				switch(LevelManager.currGameMode.missionVariant)
				{
					// Same values
					
				case 1:
					break;
				
					// Range values
					
				case 2:
					
					if (objName == LevelManager.currGameMode.highValObj)
					{
						LevelManager.currGameMode.currNum = Mathf.Min(LevelManager.currGameMode.targetNum, LevelManager.currGameMode.currNum + LevelManager.currGameMode.valMultiplier);
		
						playerUI.valObjTween.ResetToBeginning();
						playerUI.valObjTween.PlayForward();
					}
					else
					{
						LevelManager.currGameMode.currNum = Mathf.Min(LevelManager.currGameMode.targetNum, LevelManager.currGameMode.currNum + numVal);
					}
					break;
				}

				// Once the goal is won the bar stays full.
				LevelManager.currGameMode.currPercent = LevelManager.currGameMode.gameWon == false ? 1f*LevelManager.currGameMode.currNum / (1f*LevelManager.currGameMode.targetNum) : 1;
				playerUI.progressBar.value = LevelManager.currGameMode.currPercent;
				playerUI.scoreLabel.text = LevelManager.currGameMode.currNum + "/" + LevelManager.currGameMode.targetNum;
				playerUI.scoreLabelTween.ResetToBeginning();
				playerUI.scoreLabelTween.PlayForward();
				
				SpawnFallParticle(isHighPoints, objPos, objRot);
				
				break;
			
			// Money score accumulation
			
			case GameModes.YarnHoarder:
				
				objectsHit += 1; // ANY object counts
				
				// The money mode adds each object's dollar value, or valMultiplier for the
				// high-value object, capped at the target amount.
				if (objName == LevelManager.currGameMode.highValObj)
				{
					LevelManager.currGameMode.currNum = Mathf.Min(LevelManager.currGameMode.targetNum, LevelManager.currGameMode.currNum + LevelManager.currGameMode.valMultiplier);
		
					playerUI.valObjTween.ResetToBeginning();
					playerUI.valObjTween.PlayForward();
				}
				else
				{
					LevelManager.currGameMode.currNum = Mathf.Min(LevelManager.currGameMode.targetNum, LevelManager.currGameMode.currNum + dollarVal);
				}
				
				LevelManager.currGameMode.currPercent = LevelManager.currGameMode.gameWon == false ? 1f*LevelManager.currGameMode.currNum / (1f*LevelManager.currGameMode.targetNum) : 1;
				playerUI.progressBar.value = LevelManager.currGameMode.currPercent;
				playerUI.scoreLabel.text = Localization.Get("ScoreCurrency").Replace("#", LevelManager.currGameMode.currNum.ToString("n0")) + "\n/" +
					Localization.Get("ScoreCurrency").Replace("#", LevelManager.currGameMode.targetNum.ToString("n0"));
				playerUI.scoreLabelTween.ResetToBeginning();
				playerUI.scoreLabelTween.PlayForward();

				SpawnFallParticle(isHighPoints, objPos, objRot);
				
				break;
				
			// Shopping list hits
			
			case 4:
				
				objectsHit += 1; // ANY object counts
				
				// Every hit in mode 4 adds valMultiplier to the count, up to the target. Shopping
				// list items also count toward their own per-item targets.
				LevelManager.currGameMode.currNum = Mathf.Min(LevelManager.currGameMode.targetNum, LevelManager.currGameMode.currNum + (LevelManager.currGameMode.valMultiplier));
				
				// Check if we've hit any objects in the shopping list
				
				if (LevelManager.currGameMode.targetObjDict.ContainsKey(objName) && LevelManager.currGameMode.currObjDict[objName] < LevelManager.currGameMode.targetObjDict[objName])
				{
					// The item count is capped at its target. At the target the label turns green
					// "OK!", otherwise it shows how many remain.
					LevelManager.currGameMode.currObjDict[objName] = Mathf.Min(LevelManager.currGameMode.targetObjDict[objName], LevelManager.currGameMode.currObjDict[objName] + 1);
					if (LevelManager.currGameMode.currObjDict[objName] == LevelManager.currGameMode.targetObjDict[objName])
					{
						shopLabelList[objName].text = "OK!";
						shopLabelList[objName].color = new Color(66f/255f, 229f/255f, 107f/255f, 1f);
					}
					else shopLabelList[objName].text = "x" + (LevelManager.currGameMode.targetObjDict[objName] - LevelManager.currGameMode.currObjDict[objName]).ToString("n0");
				}
				LevelManager.currGameMode.currPercent = LevelManager.currGameMode.gameWon == false ? LevelManager.currGameMode.currNum*1f / (LevelManager.currGameMode.targetNum*1f) : 1;
				playerUI.progressBar.value = LevelManager.currGameMode.currPercent;
				playerUI.scoreLabelTween.ResetToBeginning();
				playerUI.scoreLabelTween.PlayForward();

				SpawnFallParticle(0, objPos, objRot);
				
				break;
			
			// Tutorial only: Mission oriented list hits
			
			case 5:
				
				objectsHit += 1; // ANY object counts
				
				// Tutorial hits add numVal without a cap, and the object's remaining count in
				// targetObjDict goes down by one.
				LevelManager.currGameMode.currNum = LevelManager.currGameMode.currNum + numVal;
				LevelManager.currGameMode.currPercent = LevelManager.currGameMode.gameWon == false ? 1f*LevelManager.currGameMode.currNum / (1f*LevelManager.currGameMode.targetNum) : 1;
				playerUI.progressBar.value = LevelManager.currGameMode.currPercent;
				playerUI.scoreLabel.text = LevelManager.currGameMode.currNum + "/" + LevelManager.currGameMode.targetNum;
				playerUI.scoreLabelTween.ResetToBeginning();
				playerUI.scoreLabelTween.PlayForward();
				
				LevelManager.currGameMode.targetObjDict[objName] = LevelManager.currGameMode.targetObjDict[objName] - 1;
				
				// The tutorial grid elements are named after their objects. A matching element
				// shows the new remaining count, or turns grey with a green "OK!" at zero.
				foreach(Transform elt in playerUI.tutGrid.transform)
				{
					if(elt.gameObject.name == objName)
					{
						if(LevelManager.currGameMode.targetObjDict[objName] > 0)
						{
							((PhysObjSprite)elt.gameObject.GetComponent(typeof(PhysObjSprite))).SetMulti(LevelManager.currGameMode.targetObjDict[objName]);
						}
						else
						{

							((UILabel)(elt.GetChild(1).GetComponent(typeof(UILabel)))).text = "OK!";
							
							((UILabel)elt.GetChild(1).GetComponent(typeof(UILabel))).color = new Color(66f/255f, 229f/255f, 107f/255f, 1f);
							
							((UILabel)(elt.GetChild(1).GetComponent(typeof(UILabel)))).fontSize = 20;
							
							((UISprite)elt.gameObject.GetComponent(typeof(UISprite))).color = new Color(88f/255f, 88f/255f, 90f/255f, 1f);
						}
					}
				}
				
				SpawnFallParticle(isHighPoints, objPos, objRot);
				
				break;
			}
		
			// Update Steam stats
			
			GameManager.saveData.statInts["TotalObjectsHit"] = GameManager.saveData.statInts["TotalObjectsHit"] + 1;
			
			// Lifetime hit thresholds of 1000, 5000 and 20000 give achievements; the first two
			// also unlock a random cat.
			if(GameManager.saveData.statInts["TotalObjectsHit"] >= 1000 && GameManager.saveData.statInts["A_TOPPLE_1000"] == 0)
			{
				GameManager.saveData.statInts["A_TOPPLE_1000"] = 1;
				GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[1]);
				GameManager.UnlockRandomCat();
			}
			
			if(GameManager.saveData.statInts["TotalObjectsHit"] >= 5000 && GameManager.saveData.statInts["A_TOPPLE_5000"] == 0)
			{
				GameManager.saveData.statInts["A_TOPPLE_5000"] = 1;
				GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[2]);
				GameManager.UnlockRandomCat();
			}
			
			if(GameManager.saveData.statInts["TotalObjectsHit"] >= 20000)
			{
				if(GameManager.saveData.statInts["A_TOPPLE_20000"] == 0)
				{
					GameManager.saveData.statInts["A_TOPPLE_20000"] = 1;
					GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[3]);
				}
				
				if(SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[3].achievementAchieved) SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[3]);
			}
			
			if(SteamManager.Initialized && SteamStatsManager.statsValid)
			{
				// Steam progress popups appear at exactly 500, 2500, 10000 and 15000 total hits.
				if(!SteamStatsManager.AchievementList[1].achievementAchieved && GameManager.saveData.statInts["TotalObjectsHit"] == 500)
					SteamUserStats.IndicateAchievementProgress(SteamStatsManager.AchievementList[1].achievementID.ToString(), (uint)GameManager.saveData.statInts["TotalObjectsHit"], 1000);
				
				if(!SteamStatsManager.AchievementList[2].achievementAchieved && GameManager.saveData.statInts["TotalObjectsHit"] == 2500)
					SteamUserStats.IndicateAchievementProgress(SteamStatsManager.AchievementList[2].achievementID.ToString(), (uint)GameManager.saveData.statInts["TotalObjectsHit"], 5000);
					
				if(!SteamStatsManager.AchievementList[3].achievementAchieved)
				{
					if(GameManager.saveData.statInts["TotalObjectsHit"] == 10000 || GameManager.saveData.statInts["TotalObjectsHit"] == 15000)
						SteamUserStats.IndicateAchievementProgress(SteamStatsManager.AchievementList[3].achievementID.ToString(), (uint)GameManager.saveData.statInts["TotalObjectsHit"], 20000);
				}
			}
			
			
			// Second objective counter
			
			if (objName == LevelManager.currGameMode.secTarget && LevelManager.currGameMode.currSecNum < LevelManager.currGameMode.secTargetNum)
			{
				// Counts hits on the secondary target until its goal is reached. The last one
				// turns the label green, plays a sound and drops a treasure box.
				LevelManager.currGameMode.currSecNum = LevelManager.currGameMode.currSecNum + 1;
				
				playerUI.secObjTween.ResetToBeginning();
				playerUI.secObjTween.PlayForward();
						
				if(LevelManager.currGameMode.currSecNum == LevelManager.currGameMode.secTargetNum)
				{
					playerUI.secObjLabel.text = "Done!";
					playerUI.secObjLabel.color = new Color(66f/255f, 229f/255f, 107f/255f, 1f);
					
					audioSourceSFX.PlayOneShot(levelUpSound);
					
					Instantiate(treasureBox, objPos + new Vector3(0,2,0), Quaternion.Euler(-90, 0, 0));
				}
				else
				{
					playerUI.secObjLabel.text = "x" + (LevelManager.currGameMode.secTargetNum - LevelManager.currGameMode.currSecNum).ToString("n0");
				}
			}
			

			// Update typelist
			
			if(!objHitDict.ContainsKey(objName)) objHitDict.Add(objName, 1);
			else objHitDict[objName] = objHitDict[objName]+1;
			
			// Per-name and per-type counts for the end-of-level tally.
			if(!objTypeDict.ContainsKey(objType)) objTypeDict.Add(objType, 1);
			else objTypeDict[objType] = objTypeDict[objType]+1;
		}
		
		// Add to new objects list
		bool newObj = GameManager.UnlockPhysObject(objName, objType);
		// Names unlocked for the first time are added to the run-wide list and to this building's
		// list, which EndGame clears after flagging the icons.
		if(newObj)
		{
			if(!LevelManager.newPhysObjs.Contains(objName)) LevelManager.newPhysObjs.Add(objName);
			if(!LevelManager.newPhysObjsBuilding.Contains(objName)) LevelManager.newPhysObjsBuilding.Add(objName);
		}

		// Bring up "+" notification (outside of game state checks)
		
		int finalObjPoints = points;
		// The ticker shows the value this hit was worth. For the high-value object, points become
		// valMultiplier × points and both value and dollar amount become valMultiplier.
		int finalObjValue = numVal;
		int finalObjDollar = dollarVal;
		
		if(objName == LevelManager.currGameMode.highValObj)
		{
			finalObjPoints = LevelManager.currGameMode.valMultiplier * points;
			finalObjValue = LevelManager.currGameMode.valMultiplier;
			finalObjDollar = LevelManager.currGameMode.valMultiplier;
		}
		else finalObjPoints = points;
		
		// Add to ticker
		
		AddToTicker(objName, finalObjPoints, finalObjValue, finalObjDollar, newObj);
		
		// Victory when matching goal
		
		if (currGameState == GameStates.MAIN && CheckGoal() && !LevelManager.currGameMode.gameWon)
		{
			// gameWon makes the win run once. Mode 1's score changes only when a combo is banked,
			// so its win is checked in UpdateComboTimer instead.
			LevelManager.currGameMode.gameWon = true;
			audioSourceSFX.PlayOneShot(winSound);
			if(!isTutorial) Instantiate(upgradeBox, objPos + new Vector3(0,2,0), Quaternion.Euler(-90, 0, 0));
			GoalReached();
		}
	}
	
	/// <summary>
	/// Particle pool methods.
	/// </summary>
	
	public void SpawnFallParticle(int partType, Vector3 pos, Quaternion rot)
	{
		// Uses the first inactive pooled particle. When all are active, nothing is spawned.
		for(int i = 0; i < particlePool.Count; i++)
		{
			if(!particlePool[i].activeInHierarchy)
			{
				((ParticleManager)particlePool[i].GetComponent(typeof(ParticleManager))).particleType = partType;
				particlePool[i].transform.position = pos;
				particlePool[i].transform.rotation = rot;
				particlePool[i].SetActive(true);
				break;
			}
		}
	}
	
	// Audio object spawner
	
	public AudioSource RequestAudioObject(Vector3 pos, AudioClip sound)
	{
		// Plays the clip on the first free pooled source at the given position, and returns null
		// when all are in use.
		AudioSource tempSource = null;
		for(int i = 0; i < audioPool.Count; i++)
		{
			if(!audioPool[i].activeInHierarchy)
			{
				tempSource = (AudioSource)(audioPool[i].GetComponent(typeof(AudioSource)));
				audioPool[i].transform.position = pos;
				tempSource.clip = sound;
				audioPool[i].SetActive(true);
				tempSource.Play();
				break;
			}
		}
		return tempSource;
	}
	
	/// <summary>
	/// Executes a task when certain criteria are met with succeeding hits.
	/// </summary>
	
	public IEnumerator UpdateComboTimer(Vector3 objPos)
	{
		// Waits until no hit has refreshed comboTimer for half a second, then banks the combo.
		inCombo = true;
		
		while(comboTimer > 0)
		{
			comboTimer -= Time.deltaTime;
			yield return null;
		}
		
		comboTimer = 0;
		inCombo = false;
		// The combo label is cleared 1.5 seconds after the combo ends.
		StartCoroutine(ClearComboLabel(1.5f));
		
		if(tempScore > 0)
		{
			// Banked score is the floor of the combo factor times the pot. Twenty hits raise the
			// counter from 9 to 29, giving factor 3, so a pot of 200 adds 600.
			LevelManager.currGameMode.currScore = LevelManager.currGameMode.currScore + Mathf.FloorToInt(scoreMultiplier / multiplierIncrement) * tempScore;
		
			tempScore = 0;
			scoreMultiplier = multiplierIncrement;
		
			// Score update
		
			LevelManager.currGameMode.currPercent = LevelManager.currGameMode.gameWon == false ? LevelManager.currGameMode.currScore*1f / (LevelManager.currGameMode.targetScore*1f) : 1;
			playerUI.progressBar.value = LevelManager.currGameMode.currPercent;
			
			playerUI.scoreLabel.text = LevelManager.currGameMode.currScore.ToString("n0") + "/" + LevelManager.currGameMode.targetScore.ToString("n0");
			playerUI.scoreLabelTween.ResetToBeginning();
			playerUI.scoreLabelTween.PlayForward();
		}
		
		// Mode 1 checks for the win here, right after the score changes.
		if(CheckGoal() && !LevelManager.currGameMode.gameWon)
		{
			LevelManager.currGameMode.gameWon = true;
			audioSourceSFX.PlayOneShot(winSound);
			if(!isTutorial) Instantiate(upgradeBox, objPos + new Vector3(0,2,0), Quaternion.Euler(-90, 0, 0));
			GoalReached();
		}
	}
	
	/// <summary>
	/// Routines related to adding notifiers to the notifier panel.
	/// </summary>
	
	public void AddToTicker(string objName, int points, int numVal, int dolVal, bool isNew)
	{
		// Set sprite
		
		if(!objName.Contains("(Clone)")) tickerSprite.spriteName = objName; 
		else tickerSprite.spriteName = objName.Substring(0, objName.IndexOf("(Clone)"));
		
		// A name not already on the ticker gets a new icon with a 2-second lifetime. A repeat name
		// only runs HitAnother on its existing icon.
		if (tickerList.Count == 0 || ( tickerList.Count > 0 && !tickerList.Contains(objName) ))
		{
			tickerList.Add(objName);
			tickerTimerList.Add(2f);
			tickerObjList.Add(NGUITools.AddChild(playerUI.tickerGrid.gameObject, tickerSprite.gameObject));
			playerUI.tickerGrid.Reposition();
			
			PhysObjSprite pTemp = (PhysObjSprite)tickerObjList[tickerObjList.Count-1].GetComponent(typeof(PhysObjSprite));
			// The icon is flagged when the object is newly unlocked. Mode 1 during play shows
			// points, the money mode shows dollars, and other modes show numVal, where 1 or less
			// is passed as -1.
			pTemp.isNew = isNew;
			
			// In classic mode, add points; in money mode, add money; in all other modes, a multiplier
			
			if(LevelManager.currGameMode.mode == 1 && currGameState == GameStates.MAIN) pTemp.SetPoints(points);
			else if (LevelManager.currGameMode.mode == GameModes.YarnHoarder) pTemp.SetPoints(dolVal);
			else pTemp.SetPoints(numVal <= 1 ? -1 : numVal);

			pTemp.UpdateLabels();
			
		}
		else if (tickerList.Count > 0 && tickerList.Contains(objName))
		{
			int indx = tickerList.IndexOf(objName);
			
			((PhysObjSprite)tickerObjList[indx].GetComponent(typeof(PhysObjSprite))).HitAnother();
		}
	}
	
	/// <summary>
	/// Collectible spawner.
	/// </summary>
	
	public GameObject SpawnCollectible(Vector3 spawnPos, GameObject collObj, int collType, bool disInd)
	{
		// With no explicit object, the next upgrade or power-up is taken from the front of its
		// pool and removed from it.
		GameObject result = null;

		if(collObj == null)
		{
			switch(collType)
			{
			case (int)BonusCollType.UPGRADE: // Upgrades
				if(LevelManager.upgradePoolCommon.Count > 0)
				{
					collObj = LevelManager.upgradePoolCommon[0];
					LevelManager.upgradePoolCommon.RemoveAt(0);
				}
				break;
			case (int)BonusCollType.POWERUP: // Power-ups
				if(LevelManager.powerUpPool.Count > 0)
				{
					collObj = LevelManager.powerUpPool[0];
					LevelManager.powerUpPool.RemoveAt(0);
				}
				break;
			}
		}

		if(collObj == null)
		{
			if(collType == (int)BonusCollType.UPGRADE)
			{
				// An empty pool is refilled by the generator and the spawn retried with the fresh
				// pool.
				bGen.GenerateUpgradePool();
				result = SpawnCollectible(spawnPos, collObj, (int)BonusCollType.UPGRADE, disInd);
				result.transform.parent = collParent.transform;
				return result;
			}
			else if (collType == (int)BonusCollType.POWERUP)
			{
				bGen.GeneratePowerUpPool();
				result = SpawnCollectible(spawnPos, collObj, (int)BonusCollType.POWERUP, disInd);
				result.transform.parent = collParent.transform;
				return result;
			}
		}

		// Spawns half a unit above the requested point, rotated 90 degrees about x.
		result = (GameObject)Instantiate(collObj, spawnPos + (0.5f*Vector3.up), Quaternion.Euler(90, 0, 0));
		if( result != null) 
		{
			// With disInd set, a localized floating label ("NewUpgrade" or "PowerUp") is attached
			// 0.75 units above the collectible.
			if(disInd)
			{
				result.transform.parent = collParent.transform; // Put everything in one room to make culling easier to manage
				switch(collType)
				{
				case (int)BonusCollType.UPGRADE: CreateIndicator(result.transform, "NewUpgrade", true, new Vector3(0, 0.75f, 0)); break;
				case (int)BonusCollType.POWERUP: CreateIndicator(result.transform, "PowerUp", true, new Vector3(0, 0.75f ,0)); break;
				}
			}
		}
		// All collectibles share one parent.
		result.transform.parent = collParent.transform; // Put everything in one room to make culling easier to manage

		return result;
	}
	
	public GameObject CreateIndicator(Transform target, string text, bool localize, Vector3 offset)
	{
		GameObject newInd = null;
		// Adds a HUD label that follows a world object. With localize set, the text is a
		// localization key; otherwise it is shown as given. It projects through the "Main Camera"
		// and the UI camera.
		newInd = NGUITools.AddChild(playerUI.HUDPanel, upgradeIndicator.gameObject);
		if(localize) ((UILocalize)newInd.GetComponent(typeof(UILocalize))).key = text;		
		else ((UILabel)newInd.GetComponent(typeof(UILabel))).text = text;		
		((UIIndicator)newInd.GetComponent(typeof(UIIndicator))).offset = offset;
		((UIIndicator)newInd.GetComponent(typeof(UIIndicator))).target = target;
		((UIIndicator)newInd.GetComponent(typeof(UIIndicator))).playerCamera = GameObject.Find("Main Camera").GetComponent(typeof(Camera)) as Camera;
		((UIIndicator)newInd.GetComponent(typeof(UIIndicator))).playerUICamera = playerUI.menuCamera.GetComponent(typeof(Camera)) as Camera;
		
		return newInd;
	}

	/// <summary>
	/// Object (de)activation timers.
	/// </summary>
	
	public IEnumerator HideGameObject(GameObject go, float t)
	{
		// WaitForSeconds uses scaled time, so pausing delays the hide.
		yield return new WaitForSeconds(t);
		go.SetActive(false);
	}
	
	public IEnumerator ShowGameObject(GameObject go, float t)
	{
		yield return new WaitForSeconds(t);
		go.SetActive(true);
	}
	
	public IEnumerator ClearComboLabel(float sec)
	{
		// Counts scaled deltaTime, so the label outlasts a pause.
		while(sec > 0)
		{
			sec -= Time.deltaTime;
			yield return null;
		}
		playerUI.comboLabel.text = "";
	}
	
	/// <summary>
	/// Routines related to within-level events.
	/// </summary>
	
	public void StartEvent(SpecialEvent @event)
	{	
		// StopEvent ends and removes LevelManager.currEvents[0], so callers pass that element. The
		// prompt reference is cleared for the next event.
		@event.StartEvent();
		inEvent = true;
		currEventUI = null;
		eventTimer = @event.eventDur;
		playerUI.eventPanel.SetActive(true);
		currentEvent = @event;
		playerUI.eventLabel.text = Localization.Get("EventTitle") + " " + Localization.Get(@event.eventName);
		playerUI.eventTimerLabel.text = eventTimer.ToString("n0");
	}
	
	public void StopEvent()
	{
		eventTimer = 0;
		playerUI.eventPanel.SetActive(false);
		inEvent = false;
		// Ends the head event, drops it from the queue and schedules the next prompt 120 to 179
		// seconds away.
		LevelManager.currEvents[0].StopEvent();
		LevelManager.currEvents.RemoveAt(0);
		eventStartTimer = Random.Range(120, 180); // 2:00-3:00
	}
	
	public void UpdateEventLabel()
	{
		// Re-localizes the event title, for example after a language change while paused.
		if (inEvent) playerUI.eventLabel.text = Localization.Get("EventTitle") + " " + Localization.Get(currentEvent.eventName); // Update pause window if open
	}

	/// <summary>
	/// Starts the game mode.
	/// </summary>
	
	public void StartGameMode(GameMode gm)
	{
		// Resets the elapsed time, shows the score panel and, for modes other than 0, shows the
		// objective card for 5 seconds.
		currGameState = GameStates.MAIN;
		
		durTimer = 0;
		playerUI.scorePanel.SetActive(true);
		
		playerUI.progressBar.value = LevelManager.currGameMode.currPercent;
		
		if(gm.mode != 0)
		{
			playerUI.preGame.SetActive(true);
			StartCoroutine(HideGameObject(playerUI.preGame, 5f));
			if(isTutorial)
			{
				playerUI.tutInputBG.SetActive(false);
				StartCoroutine(ShowGameObject(playerUI.tutInputBG, 5f));
			}
		}
		switch(gm.mode)
		{
		case 2:
			// Adds this level's highest plausible score to currMaxScore, which UpdateLeaderboard
			// checks the run score against. Mode 4 with target 30 and startTimer 300 adds 60 + 285
			// = 345.
			LevelManager.currMaxScore = (int)(LevelManager.currMaxScore + gm.targetNum + (LevelManager.startTimer - 15));
			break;
		case GameModes.YarnHoarder: 
			LevelManager.currMaxScore = (int)(LevelManager.currMaxScore + (gm.targetNum/1000) + (LevelManager.startTimer - 15));
			break;
		case 4:
			LevelManager.currMaxScore = (int)(LevelManager.currMaxScore + (gm.targetNum*2) + (LevelManager.startTimer - 15));
			break;
		case 6:
			LevelManager.currMaxScore = (int)(LevelManager.currMaxScore + (gm.targetNum) + (LevelManager.startTimer - 15));
			break;
		default: break;
		}
		
		// firstTime lets the tutorial build its grid only once.
		SetScoreUI(gm, true);
	}
	
	/// <summary>
	/// Sets the score UI for a game mode.
	/// </summary>
	/// <param name="gm">Gm.</param>

	public void SetScoreUI(GameMode gm, bool firstTime)
	{
		switch(gm.mode)
		{
		case 0: // Free play
			// Mode 0 shows the plain hit count and no shopping list.
			playerUI.scoreLabel.text = objectsHit.ToString();
			playerUI.shopTitle.SetActive(false);
			break;
			
		case 1: // Score attack
			playerUI.preGameLabel.text = "Get " + gm.targetScore.ToString("n0") + " points";
			playerUI.preGameLabel.alignment = NGUIText.Alignment.Center;
			playerUI.scoreLabel.text = LevelManager.currGameMode.currScore.ToString("n0") + "/" + LevelManager.currGameMode.targetScore.ToString("n0");
			playerUI.shopTitle.SetActive(false);
			break;
		
		case 2: // Mission
		case 6:
			switch(gm.missionVariant)
			{
			case 1:
				break;
			case 2:
				playerUI.preGameLabel.text = Localization.Get("ObjGet").Replace("#", gm.targetNum.ToString("n0"));
				// For a target of 1, the word "objects" in the label becomes "object", if the
				// localized text contains it.
				if(gm.targetNum == 1) playerUI.preGameLabel.text = playerUI.preGameLabel.text.Replace("objects", "object");
				playerUI.preGameLabel.alignment = NGUIText.Alignment.Center;
				break;
			default: break;
			}
			playerUI.scoreLabel.text = LevelManager.currGameMode.currNum + "/" + gm.targetNum;
			playerUI.shopTitle.SetActive(false);
			break;
			
		case GameModes.YarnHoarder: // Money
			playerUI.preGameLabel.text = Localization.Get("ObjGetMoney").Replace("#", gm.targetNum.ToString("n0"));
			playerUI.preGameLabel.alignment = NGUIText.Alignment.Center;
			playerUI.scoreLabel.text = Localization.Get("ScoreCurrency").Replace("#", LevelManager.currGameMode.currNum.ToString("n0")) + "\n/" +
				Localization.Get("ScoreCurrency").Replace("#", gm.targetNum.ToString("n0"));
			playerUI.shopTitle.SetActive(false);
			break;
			
		case 4: // Shop list
			playerUI.scoreLabel.gameObject.SetActive(false);
			playerUI.shopTitle.SetActive(true);
			playerUI.progressBar.gameObject.SetActive(false);

			GameObject tempShopItemObj = null;
			GameObject tempShopIconParent = null;
			// Builds a pregame icon and a HUD list row per shopping list item, each showing its
			// required count. The row's label is stored for CountObj.
			List<string> keyList = LevelManager.currGameMode.targetObjDict.Keys.ToList();
			
			for(int i = 0; i < LevelManager.currGameMode.targetObjDict.Keys.Count; i++)
			{
				string tempKey = null;
				
				if(!keyList[i].Contains("(Clone)")) tempKey = keyList[i]; 
				else tempKey = keyList[i].Substring(0, keyList[i].IndexOf("(Clone)"));
		
				tickerSprite.spriteName = tempKey;
				// Depth 14 draws the copies above their panel backgrounds.
				tickerSprite.depth = 14;
				
				tempShopItemObj = NGUITools.AddChild(playerUI.preGameGrid.gameObject, tickerSprite.gameObject);
				PhysObjSprite tempSprScr = (PhysObjSprite)tempShopItemObj.GetComponent(typeof(PhysObjSprite));
				tempSprScr.SetPoints(-1);
				tempSprScr.SetMulti(-1);
				tempSprScr.UpdateLabels();
				
				tempShopIconParent = NGUITools.AddChild(playerUI.shopListGrid.gameObject, playerUI.shopListItem.gameObject);
				((UISprite)tempShopIconParent.transform.GetChild(0).gameObject.GetComponent(typeof(UISprite))).spriteName = tempKey;
				UILabel tempLabel = (UILabel)tempShopIconParent.transform.GetChild(1).gameObject.GetComponent(typeof(UILabel));
				tempLabel.text = "x" + LevelManager.currGameMode.targetObjDict[tempKey];
				shopLabelList.Add(tempKey, tempLabel);

				playerUI.preGameGrid.Reposition();
			}
			playerUI.preGameLabel.text = Localization.Get("ObjGetList");
			playerUI.preGameLabel.alignment = NGUIText.Alignment.Left;
			playerUI.preGameLabel.fontSize = 40;
			break;
			
		case 5: // Tutorial game
			playerUI.preGameLabel.text = Localization.Get("TutObjective");
			playerUI.preGameLabel.alignment = NGUIText.Alignment.Center;
			playerUI.scoreLabel.text = LevelManager.currGameMode.currNum + "/" + gm.targetNum;
			
			if(firstTime)
			{

				// Cache panel
				GameObject panel;
				// Each grid element is named after its object so CountObj can find it by name and
				// update the remaining count.
				foreach(string k in LevelManager.currGameMode.targetObjDict.Keys)
				{
					tickerSprite.spriteName = k;
					tickerSprite.depth = 14;
					
					panel = NGUITools.AddChild(playerUI.tutGrid.gameObject, tickerSprite.gameObject);
					panel.name = k;
					
					// Initialize ticker
					PhysObjSprite pTemp = (PhysObjSprite)panel.GetComponent(typeof(PhysObjSprite));
					pTemp.SetPoints(-1);
					pTemp.SetMulti(LevelManager.currGameMode.targetObjDict[k]);
					pTemp.UpdateLabels();
				}
				
				playerUI.tutGrid.Reposition();
				playerUI.shopTitle.SetActive(false);
			}
			break;
		}
	}
	
	/// <summary>
	/// Check if a game mode's goal is reached.
	/// </summary>
	/// <returns><c>true</c>, if goal was checked, <c>false</c> otherwise.</returns>
	
	public bool CheckGoal()
	{
		// Mode 1 compares score with targetScore, and modes 2, 5, 6 and the money mode compare
		// count with targetNum. Mode 4 compares the summed per-item hit counts with currNum, and
		// any other mode, including 0, returns false.
		bool result = false;
		
		switch(LevelManager.currGameMode.mode)
		{
		case 1: result = LevelManager.currGameMode.currScore >= LevelManager.currGameMode.targetScore;
			break;
		case 2:
		case GameModes.YarnHoarder:
		case 6:
		case 5: result = LevelManager.currGameMode.currNum >= LevelManager.currGameMode.targetNum;
			break;
			
		case 4:
			int numObjsHit = 0;
			foreach(string hitKeys in LevelManager.currGameMode.currObjDict.Keys)
			{
				numObjsHit += LevelManager.currGameMode.currObjDict[hitKeys];
			}
			result = numObjsHit == LevelManager.currGameMode.currNum;
			break;
			
		default: result = false;
			break;
		}
		
		return result;
	}

	/// <summary>
	/// Routine for when the goal is reached.
	/// </summary>
	
	public void GoalReached()
	{
		// Uses the bonus text if AddBonusLevel set one, otherwise the default or tutorial text.
		if (tBoxText == string.Empty) tBoxText = isTutorial ? Localization.Get("TutBoxInd") : Localization.Get("BoxIndicator");
		tBoxInd = CreateIndicator(tBox.transform, tBoxText, false, new Vector3(0, 3, 0));


		// Reapplies the closed meshes before unlocking, since a bonus building may have changed
		// them, then switches to the open meshes.
		tBox.GetComponent<MeshFilter>().mesh = tBoxMesh;
		((MeshFilter)tBox.transform.Find("ObjOutline").gameObject.GetComponent(typeof(MeshFilter))).mesh = tBoxOutline;
		((TransitionBox)tBox.transform.Find("BoxTrigger").gameObject.GetComponent(typeof(TransitionBox))).UnlockBox(tBoxOpenMesh, tBoxOpenOutline);

		if (inEvent) StopEvent();
		// done stops the countdown and event scheduling. INTERMISSION below stops further
		// objective scoring.
		done = true;
		
		audioSourceMusic.pitch = 1; // Revert Pitch

		playerUI.timerLabel.text = Localization.Get("Complete");
		playerUI.timerLabel.color = new Color(245f/255f, 245f/255f, 245f/255f, 1);
		StartCoroutine(ShowRoomComplete());
		if(!isTutorial)
		{
			// The whole seconds left become the bonus score, which is shown flying to the score
			// label.
			AddTimeBonus(gameTimer);
			playerUI.secObjBG.gameObject.SetActive(false);
		}
		currGameState = GameStates.INTERMISSION;
		while (playerUI.preGameGrid.transform.childCount > 0) NGUITools.Destroy(playerUI.preGameGrid.transform.GetChild(0).gameObject);
		if(isTutorial)
		{
			playerUI.scorePanel.SetActive(false);
			playerUI.tutGrid.transform.parent.gameObject.SetActive(false);
		}
		
		// Steam achievements
		
		if(durTimer <= 90 && !isTutorial)
		{
			if(GameManager.saveData.statInts["A_OBJECTIVE_COMPLETE_90"] == 0)
			{
				GameManager.saveData.statInts["A_OBJECTIVE_COMPLETE_90"] = 1;
				GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[23]);
			}
			
			if(SteamManager.Initialized && SteamStatsManager.statsValid)
			{
				if(!SteamStatsManager.AchievementList[23].achievementAchieved) SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[23]);
			}
		}
		// A level finished without any paw swat earns an achievement and a random cat.
		SwatPaw swatPawScr = (SwatPaw)playerObj.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent(typeof(SwatPaw));
		
		if(!swatPawScr.pawsSwatted)
		{
			if(GameManager.saveData.statInts["A_NO_PAWS"] == 0)
			{
				GameManager.saveData.statInts["A_NO_PAWS"] = 1;
				GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[26]);
				GameManager.UnlockRandomCat();
			}
		
			if(SteamManager.Initialized && SteamStatsManager.statsValid)
			{
				if(!SteamStatsManager.AchievementList[26].achievementAchieved) SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[26]);
			}
		}
	}
	
	/// <summary>
	/// Show end game tally UI.
	/// </summary>
	
	public IEnumerator PreEndGame(int type)
	{
		// gameOver makes CountObj ignore hits and stops MoveBonusTime.
		gameOver = true;
		
		// Any object held by the player is dropped before control is cut.
		MeowthButton meowthScr = (MeowthButton)playerObj.transform.GetChild(0).gameObject.GetComponent(typeof(MeowthButton));
		if (meowthScr.holdingObj) meowthScr.DropObject();
		
		// Add the level score to the total
		
		switch(LevelManager.currGameMode.mode)
		{
		// Adds this level to the run score: the count plus bonus for modes 0, 2 and 6, dollars /
		// 1000 plus bonus for the money mode (12,500 gives 12), and count × 2 plus bonus for mode
		// 4. Mode 1 adds nothing here.
		case 0: case 2: LevelManager.currScore = LevelManager.currScore + LevelManager.currGameMode.currNum + bonusScore; 
			break;
		case GameModes.YarnHoarder: LevelManager.currScore = LevelManager.currScore + (LevelManager.currGameMode.currNum / 1000) + bonusScore;
			break;
		case 4: LevelManager.currScore = LevelManager.currScore + (LevelManager.currGameMode.currNum * 2) + bonusScore;
			break;
		case 5: // Mark tutorial complete
			// Mode 5 marks the tutorial done in the save data instead of scoring.
			GameManager.saveData.statInts["TutorialComplete"] = 1;
			
			if(GameManager.saveData.statInts["A_TUTORIAL_COMPLETE"] == 0)
			{
				GameManager.saveData.statInts["A_TUTORIAL_COMPLETE"] = 1;
				GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[0]);
			}
			
			if(SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[0].achievementAchieved) SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[0]);
			break;
		case 6: LevelManager.currScore = LevelManager.currScore + LevelManager.currGameMode.currNum + bonusScore; 
			break;
		default: break;
		}
		
		// Clean up any remaining events/power-ups
		
		if(inEvent)
		{
			// Any event or power-up still running is ended so the tally starts from normal time.
			StopEvent();
		}
		
		if(hasPowerUp)
		{
			hasPowerUp = false;
			powerUpTimer = 0;
			LevelManager.RevertMods();
			LevelManager.currTimeScale = 1;
			
			if(LevelManager.currPowerUpEffect != null)
			{
				if(((PowerUpEffect)LevelManager.currPowerUpEffect.GetComponent(typeof(PowerUpEffect))) != null)
				{
					((PowerUpEffect)LevelManager.currPowerUpEffect.GetComponent(typeof(PowerUpEffect))).StopEffect();
				}
				Destroy(LevelManager.currPowerUpEffect);
			}
			
			Time.timeScale = 1;
			
			// Update pause stats just in case the player is pausing
			UpdatePawseStats();
		}
		
		// Remove HUD elements
		
		HideHUD(false, false);
		playerUI.timerObj.SetActive(false);
		// PREEND stops Update's countdown and gameplay branch while the end sequence plays.
		currGameState = GameStates.PREEND;
		
		// Set outcome and bring up UI
		
		switch(type)
		{
		// Type 0 means time ran out and type 1 means the goal was reached through the box.
		case 0: playerUI.preEndGameLabel.text = Localization.Get("TimeUp");
			break;
		case 1: playerUI.preEndGameLabel.text = Localization.Get("Complete");
			break;
		}
		
		playerUI.preEndGame.SetActive(true);
		
		// If the level is completed, cut player control and spawn post-level kitty
		
		if (type == 1) 
		{
			// Cut gravity to stop the player from "flying" while camera still controls
			playerRB.useGravity = false;
			// Freezes the player's body, disables looking and movement, and removes the paw model.
			// The player is snapped over the box before the camera rises three units.
			playerRB.isKinematic = true;
			
			((SimpleSmoothMouseLook)playerObj.transform.GetChild(0).gameObject.GetComponent(typeof(SimpleSmoothMouseLook))).enabled = false;
			((RigidbodyFPS)playerObj.GetComponent(typeof(RigidbodyFPS))).enabled = false;
			Destroy(playerObj.transform.GetChild(0).GetChild(0).GetChild(0).gameObject);
			playerObj.transform.position = new Vector3(tBox.transform.position.x, playerObj.transform.position.y, tBox.transform.position.z); // Snap to ground
			
			StartCoroutine(EndGameCamera(playerObj.transform.position + 3f*Vector3.up, isTutorial ? 5 : type));
			
			// Drops a sleeping cat on the box, facing fixed -90 degrees.
			SpawnCatAnimation(tBox.transform.position + 0.25f*Vector3.up, Quaternion.Euler(0f, -90, 0), "sleep");
		}
		else if (type == 0) 
		{
			// Slowdown game, wait a bit, then show tally UI
			Time.timeScale = 0.25f;
			// Slow motion at quarter speed. The physics step is divided by 4 to match, so physics
			// keeps the same real-time rate, and the 1.25 scaled seconds last 5 real seconds
			// before time stops.
			Time.fixedDeltaTime /= 4;
			yield return new WaitForSeconds(1.25f);
			currGameState = GameStates.END;
			Time.timeScale = 0f;
			if(isTutorial) EndGame(5);
			else EndGame(type);
			
		}
	}
	
	public IEnumerator EndGameCamera(Vector3 target, int type)
	{		
		// Moves the camera toward the target at 5 units per second while facing the box, waits 5
		// scaled seconds, then shows the tally.
		while (Vector3.Distance(playerObj.transform.position, target) > 0.001f)
		{
			playerObj.transform.GetChild(0).LookAt(tBox.transform.position);
			playerObj.transform.position = Vector3.MoveTowards(playerObj.transform.position, target, 5 * Time.deltaTime);
			yield return null;
		}
		
		yield return new WaitForSeconds(5);
		currGameState = GameStates.END;
		EndGame(type);
	}
	
	/// <summary>
	/// Cleans up at the end of the game, shows tally if the game is completed successfully.
	/// </summary>
	/// <param name="type">Type.</param>
	
	public void EndGame(int type)
	{
		// Hide pre-level goal UI element
		
		playerUI.preEndGame.SetActive(false);
		
		// Free the mouse cursor
		
		if(ControlManager.currActions.LastInputType.ToString() == "KeyBindingSource" || ControlManager.currActions.LastInputType.ToString() == "MouseBindingSource")
		{
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}
		
		ShowEndGame();
		
		string roomScore = string.Empty;
		int levelScore = 0;
		// Same per-mode formula as PreEndGame, for display only. Modes 1 and 5 leave 0.
		switch(LevelManager.currGameMode.mode)
		{
		case 0:
		case 2: levelScore = LevelManager.currGameMode.currNum + bonusScore; 
			break;
		case GameModes.YarnHoarder: levelScore = LevelManager.currGameMode.currNum/1000 + bonusScore;
			break;
		case 4: levelScore = (LevelManager.currGameMode.currNum*2) + bonusScore;
			break;
		case 6: levelScore = LevelManager.currGameMode.currNum + bonusScore; 
			break;
		default: break;
		}
		roomScore = levelScore.ToString("n0");
		
		if(!LevelManager.demoBuild && !isTutorial)
		{
			// Time ran out on a regular building, so the run ends: the final score is shown, the
			// button returns to the menu, and the best objective score and leaderboard are
			// updated.
			if(type == 0 && !LevelManager.currBuilding.bonusLevel)
			{
				playerUI.endGameLabel.text = Localization.Get("EndGameFailure");
				
				if(LevelManager.isLitterbox)
				{
					playerUI.tallyLabel.transform.parent.gameObject.SetActive(true);
					playerUI.newTallyWidget.SetActive(false);
					playerUI.tallyLabel.text = Localization.Get("Score") + ": " + roomScore + "\n[f6f06d]" + Localization.Get("EndGameFinalScore") + ": " + LevelManager.currScore.ToString("n0") + "[-]";
				}
				else
				{
					playerUI.tallyLabel.transform.parent.gameObject.SetActive(false);
					playerUI.newTallyWidget.SetActive(true);
					playerUI.newTallyScoreLabel.text = Localization.Get("Score") + ": " + roomScore;
					playerUI.newTallyTotalLabel.text = "[f6f06d]" + Localization.Get("EndGameFinalScore") + ": " + LevelManager.currScore.ToString("n0") + "[-]";
					UpdateEndGameScores();
				}
				
				playerUI.endGameNextButtonLabel.text = Localization.Get("Continue");
				UIEventListener.Get(playerUI.endGameNextButton).onClick = delegate { MainMenuClicked(); };
				
				// Selects the next button for pad navigation when nothing usable is selected.
				if (UICamera.selectedObject == null || NGUITools.GetActive(UICamera.selectedObject) == false) // Select the next button
				{
					UICamera.currentScheme = UICamera.ControlScheme.Controller;
					UICamera.selectedObject = playerUI.endGameNextButton;
				}
				if(LevelManager.currGameMode.mode != 0 && LevelManager.currScore > GameManager.saveData.statInts["HighestObjective"]) GameManager.saveData.statInts["HighestObjective"] = LevelManager.currScore;
				
				UpdateLeaderboard();
			}
			else if(type == 0 && LevelManager.currBuilding.bonusLevel || type == 1)
			{
				// Tally room
				
				if(LevelManager.isLitterbox)
				{
					// A completed building, or a bonus level whose time ran out, counts as
					// cleared. Litterbox mode shows one score line and may raise its best score.
					playerUI.tallyLabel.transform.parent.gameObject.SetActive(true);
					playerUI.newTallyWidget.SetActive(false);
					playerUI.tallyLabel.fontSize = 50;
					playerUI.tallyLabel.text = "[f6f06d]" + Localization.Get("Score") + ": " + LevelManager.currScore.ToString("n0") + "[-]";
					if(LevelManager.currScore > GameManager.saveData.statInts["HighestLitterbox"]) GameManager.saveData.statInts["HighestLitterbox"] = LevelManager.currScore;
				}
				else
				{
					switch(LevelManager.currGameMode.mode)
					{
					case 0: 
					case 2:
						playerUI.newTallyScoreLabel.text = Localization.Get("Score") + ": " + LevelManager.currGameMode.currNum.ToString("n0") + " + " + bonusScore.ToString("n0") + " = " + roomScore; 
						break;
					case GameModes.YarnHoarder: playerUI.newTallyScoreLabel.text = Localization.Get("Score") + ": $" + LevelManager.currGameMode.currNum.ToString("n0") + " ÷ 1000 + " + bonusScore.ToString("n0") + " = " + roomScore; 
						break;
					case 4: playerUI.newTallyScoreLabel.text = Localization.Get("Score") + ": " + LevelManager.currGameMode.currNum.ToString("n0") + " x 2 + " + bonusScore.ToString("n0") + " = " + roomScore; 
						break;
					case 6: playerUI.newTallyScoreLabel.text = Localization.Get("Score") + ": " + LevelManager.currGameMode.currNum.ToString("n0") + " + " + bonusScore.ToString("n0") + " = " + roomScore; 
						break;
					default: break;
					}

					// Counted before storing, so the finished building lands at zero-based slot
					// completedBuildings - 1: after the first building, slot 0.
					LevelManager.completedBuildings++;
					
					LevelManager.levelScores[LevelManager.completedBuildings-1] = levelScore; // Index might look weird-ish because we increment building before we get here
					
					playerUI.tallyLabel.transform.parent.gameObject.SetActive(false);
					playerUI.newTallyWidget.SetActive(true);
					
					// After the last slot the run is over, and the final score goes to the best
					// score and the leaderboard.
					if(LevelManager.completedBuildings == LevelManager.numLevelsInProg) // No more buildings to go through
					{
						playerUI.endGameLabel.text = Localization.Get("EndGameFailure");						
						playerUI.newTallyTotalLabel.text = "[f6f06d]" + Localization.Get("EndGameFinalScore") + ": " + LevelManager.currScore.ToString("n0") + "[-]";
						playerUI.endGameNextButtonLabel.text = Localization.Get("Continue");
						UIEventListener.Get(playerUI.endGameNextButton).onClick = delegate { MainMenuClicked(); };
						
						if(LevelManager.currGameMode.mode != 0 && LevelManager.currScore > GameManager.saveData.statInts["HighestObjective"]) GameManager.saveData.statInts["HighestObjective"] = LevelManager.currScore;
						
						UpdateLeaderboard();
					}
					else
					{
						// With a bonus level unlocked, the message names the building behind the
						// box.
						if(bonusLevelUnlocked)
						{
							playerUI.endGameLabel.text = Localization.Get("BonusBoxText").Replace("#", Localization.Get(endBuildText));
						}
						else
						{
							playerUI.endGameLabel.text = Localization.Get("EndGameSuccess");
						}
						playerUI.newTallyTotalLabel.text = "[f6f06d]" + Localization.Get("ScoreTotal") + ": " + LevelManager.currScore.ToString("n0") + "[-]";
						playerUI.endGameNextButtonLabel.text = Localization.Get("Next");
					}
					
					UpdateEndGameScores();

				}
				
				// Advance the level progression
				if (!LevelManager.currBuilding.bonusLevel) // Not a bonus level
				{
					GameManager.saveData.statInts["LevelsCompleted"] = GameManager.saveData.statInts["LevelsCompleted"] + 1;
					
					// After the last regular slot the progression wraps to 0 and the bonus keys
					// are reshuffled.
					if (LevelManager.progInd == (LevelManager.currProg.Count - 1)) // Last level in level progression
					{
						// Reshuffle bonus level key buildings and their indices
						LevelManager.currKeys2 = new List<string>(ShuffleList(bonusKeys2));
						
						LevelManager.progInd = 0;
					}
					else
					{
						LevelManager.progInd += 1;
					}
				}
				else // Remove the bonus level
				{
					// A cleared bonus slot is removed, so progInd already points to the following
					// building. It wraps to 0 when past the end.
					LevelManager.currProg.RemoveAt(LevelManager.progInd); // No more bonus level
					if (LevelManager.progInd >= LevelManager.currProg.Count)
					{
						// Reshuffle bonus level key buildings and their indices
						LevelManager.currKeys2 = new List<string>(ShuffleList(bonusKeys2));
						
						LevelManager.progInd = 0;
					}
				}
				
				if (UICamera.selectedObject == null || NGUITools.GetActive(UICamera.selectedObject) == false) // Select the next button
				{
					UICamera.currentScheme = UICamera.ControlScheme.Controller;
					UICamera.selectedObject = playerUI.endGameNextButton;
				}
				
				// Steam achievements
				
				if(LevelManager.currGameMode.mode != 0 && LevelManager.currBuilding.buildingName.Contains("Museum"))
				{
					// Two building-specific achievements depend on words in the building name and
					// need an objective mode.
					if(GameManager.saveData.statInts["A_MEWSEUM_COMPLETE"] == 0)
					{
						GameManager.saveData.statInts["A_MEWSEUM_COMPLETE"] = 1;
						GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[10]);
					}
					
					if(SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[10].achievementAchieved) SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[10]);
				}
				
				if(LevelManager.currGameMode.mode != 0 && LevelManager.currBuilding.buildingName.Contains("Supermarket"))
				{
					if(GameManager.saveData.statInts["A_SUPERMARKAT_COMPLETE"] == 0)
					{
						GameManager.saveData.statInts["A_SUPERMARKAT_COMPLETE"] = 1;
						GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[11]);
					}
					
					if(SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[11].achievementAchieved) SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[11]);
				}
			}
		}
		else if(isTutorial)
		{
			// The tutorial ends with two fixed messages and a Continue button.
			playerUI.tallyLabel.transform.parent.gameObject.SetActive(true);
			playerUI.newTallyWidget.SetActive(false);
			playerUI.endGameLabel.text = Localization.Get("TutEndMessage1");
			playerUI.tallyLabel.text = Localization.Get("TutEndMessage2");
			playerUI.endGameNextButtonLabel.text = Localization.Get("Continue");
			if (UICamera.selectedObject == null || NGUITools.GetActive(UICamera.selectedObject) == false) // Select the next button
			{
				UICamera.currentScheme = UICamera.ControlScheme.Controller;
				UICamera.selectedObject = playerUI.endGameNextButton;
			}
		}
		else if (LevelManager.demoBuild)
		{
			// The demo end shows the score, resets the run, shows the button after 3 real seconds
			// and returns to the menu after 30.
			playerUI.endGameLabel.text = "Thanks for playing!";
			playerUI.tallyLabel.text = "Score: " + roomScore;
			playerUI.endGameNextButtonLabel.text = Localization.Get("Continue");
			playerUI.endGameNextButton.SetActive(false);
			StartCoroutine(ShowDemoNextButton());
			
			((UIKeyNavigation)playerUI.endGameNextButton.GetComponent(typeof(UIKeyNavigation))).onDown = playerUI.endGameNextButton;
			((UIKeyNavigation)playerUI.endGameNextButton.GetComponent(typeof(UIKeyNavigation))).onUp = playerUI.endGameNextButton;
			
			if (ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource") // Select the next button for controllers
			{
				UICamera.selectedObject = playerUI.endGameNextButton;
			}
			
			LevelManager.doSetup = true;
			LevelManager.currProg.Clear();
			LevelManager.ResetMods();
			LevelManager.currUpgrades.Clear();
			
			StartCoroutine(DemoLoadMenu());
		}
		
		string endgameTopPiece = string.Empty;
		
		int tempCount = 0;
		
		// Adds an icon with its hit count per object. The highest count becomes the favourite, and
		// on a tie the first one found is kept.
		foreach(string key in objHitDict.Keys)
		{
			if(objHitDict[key] > tempCount)
			{
				endgameTopPiece = key;
				tempCount = objHitDict[key];
			}
			
			tickerSprite.spriteName = key;
			PhysObjSprite pTemp = (PhysObjSprite)NGUITools.AddChild(playerUI.endGameGrid.gameObject, tickerSprite.gameObject).GetComponent(typeof(PhysObjSprite));
			pTemp.SetMulti(objHitDict[key]);
			pTemp.SetPoints(-1);
			pTemp.isNew = LevelManager.newPhysObjsBuilding.Contains(key);
			pTemp.UpdateLabels();
			playerUI.endGameGrid.Reposition();
		}
		// Clears this building's new-object list only after the icons are flagged.
		LevelManager.newPhysObjsBuilding.Clear();
		
		playerUI.endGameFavSpr.spriteName = endgameTopPiece;
		if (endgameTopPiece == string.Empty) playerUI.endGameFavLabel.text = string.Empty;
		
		// Types sorted by hit count. Up to three are listed as rounded shares of all hits (7 of 20
		// shows 35%), and any that round to 0 are left out.
		var objTypesSort = from kp in objTypeDict orderby kp.Value descending select kp.Key;
		
		List<string> typeList = objTypesSort.ToList();
		string endgameTopList = string.Empty;
		for (int i = 0; i < Mathf.Min(3, typeList.Count); i++)
		{
			if (Mathf.Round(objTypeDict[typeList[i]]*1f/(objectsHit*1f)*1f*100) > 0)
            {
            	endgameTopList = endgameTopList + (i + 1).ToString() + ". "  + Localization.Get("Type" + typeList[i]) + " (";
            	endgameTopList = endgameTopList + Mathf.Round(objTypeDict[typeList[i]]*1f/(objectsHit*1f)*1f*100);
            	endgameTopList = endgameTopList + "%)";
            	if (i != Mathf.Min(3, typeList.Count)-1) endgameTopList = endgameTopList + "\n";
            }
		}
		
		playerUI.endGameTypeList.text = endgameTopList;
		if (endgameTopList == string.Empty) playerUI.endGameTypeLabel.text = string.Empty;
		
		// Add play time

		GameManager.saveData.statFloats["TotalPlaytime"] = GameManager.saveData.statFloats["TotalPlaytime"] + durTimer;
		
		// Litterbox time counts toward a 60-minute (3600 s) achievement, and other modes add to
		// objective playtime.
		if(LevelManager.currGameMode.mode == 0)
		{
			GameManager.saveData.statFloats["LitterboxPlaytime"] = GameManager.saveData.statFloats["LitterboxPlaytime"] + durTimer;
			
			if(GameManager.saveData.statFloats["LitterboxPlaytime"] >= 3600)
			{
				if(GameManager.saveData.statInts["A_LITTERBOX_60_MINUTES"] == 0)
				{
					GameManager.saveData.statInts["A_LITTERBOX_60_MINUTES"] = 1;
					GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[8]);
					GameManager.UnlockRandomCat();
				}
				if(SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[8].achievementAchieved) SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[8]);
			}
		}
		else GameManager.saveData.statFloats["ObjectivePlaytime"] = GameManager.saveData.statFloats["ObjectivePlaytime"] + durTimer;
		
		// Saves before the achievement checks below.
		GameManager.SaveData();
		
		// Steam achievements
		
		if(LevelManager.currGameMode.mode != 0 && LevelManager.currScore >= 2000)
		{
			// Objective runs scoring 2000 or more get an achievement and a random cat. The same
			// threshold applies to litterbox scores below.
			if(GameManager.saveData.statInts["A_OBJECTIVE_2000"] == 0)
			{
				GameManager.saveData.statInts["A_OBJECTIVE_2000"] = 1;
				GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[4]);
				GameManager.UnlockRandomCat();
			}
			
			if(SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[4].achievementAchieved) SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[4]);
		}
		
		if(LevelManager.currGameMode.mode == 0 && LevelManager.currScore >= 2000)
		{
			if(GameManager.saveData.statInts["A_LITTERBOX_2000"] == 0)
			{
				GameManager.saveData.statInts["A_LITTERBOX_2000"] = 1;
				GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[5]);
				GameManager.UnlockRandomCat();
			}
			
			if(SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[5].achievementAchieved) SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[5]);
		}
		
		if(LevelManager.currGameMode.mode != 0 && GameManager.saveData.statInts["LevelsCompleted"] >= 10)
		{
			if(GameManager.saveData.statInts["A_OBJECTIVE_10_LEVELS"] == 0)
			{
				GameManager.saveData.statInts["A_OBJECTIVE_10_LEVELS"] = 1;
				GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[6]);
				GameManager.UnlockRandomCat();
			}
			
			if(SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[6].achievementAchieved) SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[6]);
		}
		
		if(LevelManager.currGameMode.mode != 0 && GameManager.saveData.statInts["LevelsCompleted"] == 25)
		{
			// Steam shows halfway progress toward 50 levels at exactly 25.
			if( SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[7].achievementAchieved) SteamUserStats.IndicateAchievementProgress(SteamStatsManager.AchievementList[7].achievementID.ToString(), 25, 50);
		}
		
		if(LevelManager.currGameMode.mode != 0 && GameManager.saveData.statInts["LevelsCompleted"] >= 50)
		{
			if(GameManager.saveData.statInts["A_OBJECTIVE_50_LEVELS"] == 0)
			{
				GameManager.saveData.statInts["A_OBJECTIVE_50_LEVELS"] = 1;
				GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[7]);
			}
			
			if(SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[7].achievementAchieved) SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[7]);
		}
		
		// Exactly one object, or none, hit in the level each earn their own achievement.
		if(objectsHit == 1)
		{
			if(GameManager.saveData.statInts["A_ONLY_ONE"] == 0)
			{
				GameManager.saveData.statInts["A_ONLY_ONE"] = 1;
				GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[30]);
			}
			
			if(SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[30].achievementAchieved) SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[30]);
		}
		if(objectsHit == 0)
		{
			if(GameManager.saveData.statInts["A_NONE_TOPPLED"] == 0)
			{
				GameManager.saveData.statInts["A_NONE_TOPPLED"] = 1;
				GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[31]);
			}
			
			if(SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[31].achievementAchieved) SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[31]);
		}
		
		// Sends the total objects-hit stat to Steam and stores it.
		StoreSteamStats();

		Resources.UnloadUnusedAssets();
	}
	
	public void UpdateEndGameScores()
	{
		string tempLabel1 = string.Empty;
		string tempLabel2 = string.Empty;
		
		// Builds two columns, slot names with "#" replaced by the 1-based number and scores,
		// joined by newlines, with no newline after the last row.
		for(int i = 0; i < LevelManager.numLevelsInProg; i++)
		{
			tempLabel1 = tempLabel1 + LevelManager.currProgNames[i].Replace("#", (i+1).ToString()) + ": ";
			tempLabel2 = tempLabel2 + LevelManager.levelScores[i].ToString("n0");
			
			if(i < (LevelManager.numLevelsInProg - 1))
			{
				tempLabel1 = tempLabel1 + "\n";
				tempLabel2 = tempLabel2 + "\n";
			}
		}
		
		playerUI.newTallyLabel1.text = tempLabel1;
		playerUI.newTallyLabel2.text = tempLabel2;
	}
	
	public IEnumerator ShowDemoNextButton()
	{
		// Uses real time because EndGame runs while time is frozen.
		float start = Time.realtimeSinceStartup;
		
		while(Time.realtimeSinceStartup < start + 3)
		{
			yield return null;
		}
		
		playerUI.endGameNextButton.SetActive(true);
		UICamera.selectedObject = playerUI.endGameNextButton;
	}
	
	public IEnumerator DemoLoadMenu()
	{
		float start = Time.realtimeSinceStartup;
		
		// After 30 real seconds the demo returns to its menu by itself.
		while(Time.realtimeSinceStartup < start + 30)
		{
			yield return null;
		}
		
		MainMenuClicked();
	}
	
	/// <summary>
	/// Routines that update/show/hide upgrade collection notifiers.
	/// </summary>
	
	public void ShowUpgradeText(string upText, string collName, int collType)
	{
		// Key notices (collType 99) stay 5 seconds and others 3. A notice arriving while the panel
		// is open is appended after a comma and restarts the shared timer.
		if (collType == 99) upgradeTimer = 5;
		else upgradeTimer = 3;
		
		if (playerUI != null)
		{
			if (playerUI.upgradePanel.activeSelf)
			{
				playerUI.upgradeLabel.text = playerUI.upgradeLabel.text + ", " + upText;
			}
			else
			{
				playerUI.upgradeLabel.text = upText;
				playerUI.upgradePanel.SetActive(true);
				StartCoroutine(HideUpgradeLabel());
			}
		}
		
		// Stat mods and power-ups change the pause screen's stat bars.
		if(collType == (int)CollTypes.STATMOD || collType == (int)CollTypes.POWERUP) UpdatePawseStats();
		
		// Collectible types from STATMOD through COSMETIC also get an icon in the upgrade grid.
		if(collType >= (int)CollTypes.STATMOD && collType <= (int)CollTypes.COSMETIC)
		{
			GameObject tempUpIcon = NGUITools.AddChild(playerUI.upgradeGrid.gameObject, upgradeSprite.gameObject);
			((UISprite)tempUpIcon.GetComponent(typeof(UISprite))).spriteName = collName;
			playerUI.upgradeGrid.Reposition();
		}
	}
	
	public void AddBonusLevel(Building bld)
	{
		// Records the bonus building, changes the box text and meshes, and inserts it into the
		// progression right after the current slot.
		bonusLevelUnlocked = true;
		bonusLevelBld = bld;
		tBoxText = Localization.Get("BonusBoxText").Replace("#", Localization.Get("Lv" + bld.buildingName));
		tBoxMesh = bld.tBoxMesh;
		tBoxOutline = bld.tBoxOutline;
		tBoxOpenMesh = bld.tBoxOpenMesh;
		tBoxOpenOutline = bld.tBoxOpenOutline;
		endBuildText = "Lv" + bld.buildingName;
		
		// Change visuals
		if (!LevelManager.isLitterbox && !done)
		{
			// Shows the bonus building's closed box unless the box is already open (litterbox mode
			// or goal reached). In that case the open meshes and the indicator text are updated.
			tBox.GetComponent<MeshFilter>().mesh = tBoxMesh;
			((MeshFilter)tBox.transform.Find("ObjOutline").gameObject.GetComponent(typeof(MeshFilter))).mesh = tBoxOutline;
		}
		else
		{
			tBox.GetComponent<MeshFilter>().mesh = tBoxOpenMesh;
			((MeshFilter)tBox.transform.Find("ObjOutline").gameObject.GetComponent(typeof(MeshFilter))).mesh = tBoxOpenOutline;
			if (!LevelManager.isLitterbox) ((UILabel)tBoxInd.GetComponent(typeof(UILabel))).text = tBoxText; // update indicator text if opened quickly
		}
		
		// Randomized like regular buildings, and marked bonus by its template.
		LevelManager.currProg.Insert(LevelManager.progInd + 1, CreateBuilding(bld));
		
		// Attach new level name to list
		
		LevelManager.currProgNames.Insert(LevelManager.completedBuildings + 1, Localization.Get("Lv" + bld.buildingName));
		// The name and score lists are indexed by completedBuildings rather than progInd, so the
		// new row goes one past the current building's tally row.
		LevelManager.levelScores.Insert(LevelManager.completedBuildings + 1, 0);
		LevelManager.numLevelsInProg++;
	}
	
	public void UpdateTransitionBoxIndicator()
	{
		// Refreshes the box label after a language change. A destroyed or missing indicator counts
		// as false.
		if (tBoxInd)
		{
			if (bonusLevelUnlocked) tBoxText = Localization.Get("BonusBoxText").Replace("#", Localization.Get("Lv" + bonusLevelBld.buildingName));
			else if(done && tBoxText == string.Empty) tBoxText = isTutorial ? Localization.Get("TutBoxInd") : Localization.Get("BoxIndicator");
			((UILabel)tBoxInd.GetComponent(typeof(UILabel))).text = tBoxText;
		}
	}
	
	public void UpdatePawseStats()
	{
		// Each bar is the mod divided by modIncr, for example 2 / 4 gives 0.5.
		playerUI.statMoveBar.value = (LevelManager.modMove*1f / (LevelManager.modIncr*1f));
		playerUI.statJumpBar.value = (LevelManager.modJump*1f / (LevelManager.modIncr*1f));
		playerUI.statSwatBar.value = (LevelManager.modSPower*1f / (LevelManager.modIncr*1f));
	}
	
	public IEnumerator HideUpgradeLabel()
	{
		// Reads upgradeTimer every frame, so ShowUpgradeText can extend the display without a new
		// coroutine.
		while (upgradeTimer > 0) 
		{
			upgradeTimer -= Time.deltaTime;
			yield return null;
		}
		playerUI.upgradePanel.SetActive(false);
	}
	
	/// <summary>
	/// Spawns an animation for the cat
	/// </summary>
	/// <returns>The cat animation.</returns>
	/// <param name="pos">Position to spawn it in.</param>
	/// <param name="rot">Rotation to spawn it in.</param>
	/// <param name="forceAnim">String representing desired animation.</param>

	public GameObject SpawnCatAnimation(Vector3 pos, Quaternion rot, string forceAnim)
	{
		// Creates the template cat and the current cat's model, copies the template's transform
		// and capsule collider, adds an animation manager, and then replaces the template with the
		// model.
		GameObject cat = null;

		// Swap out cat model
		
		cat = (GameObject)Instantiate(catObj, pos, rot);
		GameObject tempCatModel = Instantiate(LevelManager.currCat.catPrefab) as GameObject;
		
		SkinnedMeshRenderer catSkinnedMeshRenderer = null;
		
		CapsuleCollider oldCollider = (CapsuleCollider)cat.GetComponent(typeof(CapsuleCollider));
		CatAnimationManager oldAnimManager = (CatAnimationManager)cat.GetComponent(typeof(CatAnimationManager));
		
		tempCatModel.transform.parent = cat.transform.parent;
		tempCatModel.transform.localPosition = cat.transform.localPosition;
		tempCatModel.transform.localRotation = cat.transform.localRotation;
		tempCatModel.transform.localScale = cat.transform.localScale;
		
		CapsuleCollider newCollider = (CapsuleCollider)tempCatModel.AddComponent(typeof(CapsuleCollider));
		newCollider.center = oldCollider.center;
		newCollider.radius = oldCollider.radius;
		newCollider.height = oldCollider.height;
		newCollider.direction = oldCollider.direction;
		
		CatAnimationManager newAnimManager = (CatAnimationManager)tempCatModel.AddComponent(typeof(CatAnimationManager));
		newAnimManager.thisAnimator = (Animator)tempCatModel.GetComponent(typeof(Animator));
		
		Destroy(cat);
		cat = tempCatModel;
		cat.name = "MenuCat";
		
		catSkinnedMeshRenderer = (SkinnedMeshRenderer)tempCatModel.GetComponentInChildren(typeof(SkinnedMeshRenderer));
		Animator catAnimator = (Animator)tempCatModel.GetComponent(typeof(Animator));
		catAnimator.runtimeAnimatorController = catAnimController;
		
		// The cat's scale value is multiplied by 10 to match the scene's size.
		cat.transform.localScale = 10f*new Vector3(LevelManager.currCat.scale, LevelManager.currCat.scale, LevelManager.currCat.scale);
		
		// Set properties

		((SkinnedMeshRenderer)cat.transform.GetChild(0).gameObject.GetComponent(typeof(SkinnedMeshRenderer))).material = LevelManager.currCat.furMat;
		((SkinnedMeshRenderer)cat.transform.GetChild(0).gameObject.GetComponent(typeof(SkinnedMeshRenderer))).material.mainTexture = LevelManager.currCat.furTex;
		((SkinnedMeshRenderer)cat.transform.GetChild(0).gameObject.GetComponent(typeof(SkinnedMeshRenderer))).material.SetFloat("_OutlineWidth", 0.012f);
		
		// With no forced animation, a random state starts at a random point in its clip.
		if (forceAnim == string.Empty)
		{
		    ((Animator)cat.GetComponent(typeof(Animator))).Play(LevelManager.catAnimStates[Random.Range(0, LevelManager.catAnimStates.Count)], 0, Random.Range(0.0f, 1.0f));
		}
		else
		{
			((Animator)cat.GetComponent(typeof(Animator))).Play(forceAnim);
			if(forceAnim == "sleep")
			{
				// Sleep particles float 0.4 units above the cat and face the player camera, turned
				// 180 degrees around its up axis.
				GameObject tempSleep = (GameObject)Instantiate(sleepParticles, cat.transform.position + 0.4f*Vector3.up, playerCamera.transform.rotation);
				tempSleep.transform.RotateAround(tempSleep.transform.position, playerCamera.transform.up, 180);
			}
		}
		
		return cat;
	}

	/// <summary>
	/// Steam leaderboard and achievement handling.
	/// </summary>
	
	public void UpdateLeaderboard()
	{
		// Steam leaderboard
		
		if(SteamManager.Initialized)
		{
			// Only objective runs go to the leaderboard. A score above currMaxScore is replaced by
			// a forced upload of 0, and otherwise the best score is kept.
			if (LevelManager.currGameMode.mode != 0)
			{
				if (LevelManager.currScore <= LevelManager.currMaxScore)
				{
					SteamUserStats.UploadLeaderboardScore(SteamStatsManager.objectiveLeaderboard,
					    ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest,
					    LevelManager.currScore,
					    null,
					    0);
				}
				else
				{
					SteamUserStats.UploadLeaderboardScore(SteamStatsManager.objectiveLeaderboard,
					    ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate,
					    0,
					    null,
					    0);
				}
			}
		}
	}
	
	public void StoreSteamStats()
	{
		// Skipped when Steam or its stats are not ready.
		if(SteamManager.Initialized && SteamStatsManager.statsValid)
		{
			SteamUserStats.SetStat("TotalObjsToppled", GameManager.saveData.statInts["TotalObjectsHit"]);
			
			SteamUserStats.StoreStats();
		}
	}
	
	/// <summary>
	/// GUI associated routines.
	/// </summary>
	
	public void HideHUD(bool timer, bool hideNotifs)
	{
		// The timer and notifications are hidden only when asked, so the pause screen can keep the
		// timer.
		playerUI.HUDPanel.SetActive(false);
		if(hideNotifs) playerUI.notifyPanel.SetActive(false);
		if(timer) playerUI.timerObj.SetActive(false);
	}
	
	public void ShowHUD(bool timer)
	{
		playerUI.HUDPanel.SetActive(true);
		playerUI.notifyPanel.SetActive(true);
		if(timer) playerUI.timerObj.SetActive(true);
	}
	
	public void HidePause()
	{
		playerUI.pausePanel.SetActive(false);
	}
	
	public void ShowPause()
	{
		playerUI.pausePanel.SetActive(true);
		// Selects resume for pad navigation, shows the buttons and closes the options.
		if (UICamera.selectedObject == null || NGUITools.GetActive(UICamera.selectedObject) == false) // Select the resume button
		{
			UICamera.currentScheme = UICamera.ControlScheme.Controller;
			UICamera.selectedObject = playerUI.resumeButton;
		}
		ShowPauseButtons();
		HideOptions();	
	}
	
	public void HidePauseButtons()
	{
		playerUI.pauseButtons.SetActive(false);
	}
	
	public void ShowPauseButtons()
	{
		playerUI.pauseButtons.SetActive(true);
	}
	
	public void HideOptions()
	{
		optionsPanel.SetActive(false);
	}
	
	public void ShowOptions()
	{
		optionsPanel.SetActive(true);
		((OptionsPanel)optionsPanel.GetComponent(typeof(OptionsPanel))).Show();
	}
	
	public void HideEndGame()
	{
		playerUI.endGamePanel.SetActive(false);
	}
	
	public void ShowEndGame()
	{
		playerUI.endGamePanel.SetActive(true);
	}
	
	public IEnumerator ShowRoomComplete()
	{
		// The banner shows for 1.25 scaled seconds.
		playerUI.roomComplete.SetActive(true);
		yield return new WaitForSeconds(1.25f);
		playerUI.roomComplete.SetActive(false);
	}
	
	/// <summary>
	/// UI routines after main events are triggered
	/// </summary>
	
	public void ResumeClicked()
	{
		UnpauseGame();
	}
	
	public void RestartClicked()
	{
		// Ends any running event, resets the run state and sets doSetup so Start reseeds and
		// rebuilds the progression after the reload.
		Cursor.visible = false;
		if(inEvent)
		{
			StopEvent();
		}
		
		LevelManager.ResetAllVars();
		LevelManager.doSetup = true;
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public void OptionsClicked()
	{
		HidePauseButtons();		
		ShowOptions();
	}
	
	public void OptionsBackClicked()
	{
		HideOptions();
		ShowPauseButtons();
		UICamera.selectedObject = playerUI.resumeButton;
	}
	
	public void QuitClicked()
	{
		// Chooses which menu screen to open when the menu scene loads.
		if(!LevelManager.isLitterbox)
		{
			if(isTutorial && !LevelManager.loadGameAfterTutorial) LevelManager.currGUIState = LevelManager.GUIStates.OPTIONS;
			else LevelManager.currGUIState = LevelManager.GUIStates.MAIN;
		}
		else LevelManager.currGUIState = LevelManager.GUIStates.LITTERBOXOPTIONS;
		
		if(inEvent)
		{
			StopEvent();
		}
		
		// Playtime is saved on quit as well. In litterbox mode, the count joins the run score
		// before the best score is checked.
		GameManager.saveData.statFloats["TotalPlaytime"] = GameManager.saveData.statFloats["TotalPlaytime"] + durTimer;
		
		if(LevelManager.currGameMode.mode == 0)
		{
			GameManager.saveData.statFloats["LitterboxPlaytime"] = GameManager.saveData.statFloats["LitterboxPlaytime"] + durTimer;
			
			if(GameManager.saveData.statFloats["LitterboxPlaytime"] >= 3600)
			{
				if(GameManager.saveData.statInts["A_LITTERBOX_60_MINUTES"] == 0)
				{
					GameManager.saveData.statInts["A_LITTERBOX_60_MINUTES"] = 1;
					GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[8]);
					GameManager.UnlockRandomCat();
				}
				if(SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[8].achievementAchieved) SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[8]);
			}
			
			LevelManager.currScore += LevelManager.currGameMode.currNum;
			if(LevelManager.currScore > GameManager.saveData.statInts["HighestLitterbox"]) GameManager.saveData.statInts["HighestLitterbox"] = LevelManager.currScore;
		}
		else GameManager.saveData.statFloats["ObjectivePlaytime"] = GameManager.saveData.statFloats["ObjectivePlaytime"] + durTimer;
		
		GameManager.SaveData();
		
		StoreSteamStats();
		
		// The run state is reset before loading the menu scene for this build type.
		LevelManager.ResetAllVars();
		
		if(!LevelManager.demoBuild) Application.LoadLevel("MainMenuNewTest");
		else Application.LoadLevel("MainMenuDemo");
	}
	
	public void MainMenuClicked()
	{
		// Goes to scene index 0 after a reset, without saving this level's playtime.
		if(!LevelManager.isLitterbox)
		{
			if(isTutorial && !LevelManager.loadGameAfterTutorial) LevelManager.currGUIState = LevelManager.GUIStates.OPTIONS;
			else LevelManager.currGUIState = LevelManager.GUIStates.MAIN;
		}
		else LevelManager.currGUIState = LevelManager.GUIStates.LITTERBOXOPTIONS;
		
		LevelManager.ResetAllVars();
		Application.LoadLevel(0);
	}
	
	public void ReplayClicked()
	{
		// Reloading the scene keeps LevelManager's progression, and doSetup is false, so Start
		// builds the building at the advanced progInd.
		if(!isTutorial)
		{
			Debug.Log("LOADING NEXT LEVEL");
			Application.LoadLevel(Application.loadedLevel);
		}
		else
		{
			if(LevelManager.loadGameAfterTutorial)
			{
				Application.LoadLevel("ProceduralGeneration");
			}
			else
			{
				LevelManager.currGUIState = LevelManager.GUIStates.OPTIONS;
				if(!LevelManager.demoBuild) Application.LoadLevel("MainMenuNewTest");
				else Application.LoadLevel("MainMenuDemo");
			}
		}
	}
	
	public IEnumerator ReloadSceneAsync()
	{		
		// Hides the cameras, shows a loading screen and logs progress each frame until the reload
		// completes.
		AsyncOperation async = Application.LoadLevelAsync(Application.loadedLevel);
		
		playerCamera.gameObject.SetActive(false);
		playerUI.menuCamera.gameObject.SetActive(false);
		
		currLoadingScreen = (GameObject)Instantiate(loadingScreen);
		
		while (!async.isDone)
		{
			yield return null;
			
			Debug.Log("LOAD PROGRESS: "+async.progress);
		}
		Debug.Log("LOADING DONE");
	}
	
	/// <summary>
	/// Type and seed captured in InitializeGame for SaveCurrentLevel.
	/// </summary>
	SavedLevels.LevelData currLevelData;
	
	public void SaveCurrentLevel()
	{
		// Stores the layout, moves selection to resume, and disables the button so the level is
		// saved once.
		GameManager.AddNewSavedLevel(currLevelData.levelType, currLevelData.levelSeed);
		UICamera.selectedObject = playerUI.resumeButton;
		UILabel saveLabel = (UILabel)playerUI.saveLevelButton.transform.GetChild(0).gameObject.GetComponent(typeof(UILabel));
		saveLabel.text = Localization.Get("Saved");
		((UIButton)playerUI.saveLevelButton.GetComponent(typeof(UIButton))).isEnabled = false;
		((UIKeyNavigation)playerUI.saveLevelButton.GetComponent(typeof(UIKeyNavigation))).enabled = false;
		levelSaved = true;
	}
	
	public IEnumerator HighlightResumeButton()
	{
		// Selected again after end of frame, once the UI has updated, so the selection holds.
		UICamera.selectedObject = playerUI.resumeButton;
		
		yield return new WaitForEndOfFrame();
		UICamera.selectedObject = playerUI.resumeButton;
		UICamera.hoveredObject = playerUI.resumeButton;
	}

	public void BugButtonClicked()
	{
		// Opens the page in the Steam overlay when available, otherwise in the system browser.
		if(SteamManager.Initialized) SteamFriends.ActivateGameOverlayToWebPage("http://forms.example/bug-report");
		else Application.OpenURL("http://forms.example/bug-report");
	}
	
	public void FeedbackButtonClicked()
	{
		// Same approach as the bug button, for the feedback page.
		if(SteamManager.Initialized) SteamFriends.ActivateGameOverlayToWebPage("http://steamcommunity.com/app/<APP_ID>/discussions/1/<THREAD_ID>/");
		else Application.OpenURL("http://steamcommunity.com/app/<APP_ID>/discussions/1/");
	}
	
	public void AddTimeBonus(float timeRem)
	{
		// Rounds the seconds left, so 42.6 gives a bonus of 43.
		bonusScore = (int)(Mathf.Round(timeRem));
		bonusTimeLabel.text = Localization.Get("Bonus") + " +" + bonusScore;
		// Copies the bonus label into the HUD, raises it 0.1, and after 3 seconds flies it to the
		// score.
		bonusTimeObj = NGUITools.AddChild(playerUI.HUDPanel, bonusTimeLabel.gameObject);
		float tempAdj = bonusTimeObj.transform.position.y + 0.1f;
		bonusTimeObj.transform.position = new Vector3(
			bonusTimeObj.transform.position.x, 
			tempAdj,
			bonusTimeObj.transform.position.z);
		StartCoroutine(MoveBonusTime(bonusTimeObj, 3));
	}
	
	public IEnumerator MoveBonusTime(GameObject bonusObj, float delay)
	{
		// Survive game over
		if (gameOver) yield break;
		
		// Delay
		
		yield return new WaitForSeconds(delay);
		
		// Survive game over during waiting
		
		if (gameOver) yield break;
		
		// Get actual score object
		
		GameObject scoreObj = GameObject.Find("ScoreBG");
		
		// Moves at 5 units per second until it is within 0.1 of the score background, then shows
		// the count plus the bonus.
		while (Vector3.Distance(scoreObj.transform.position, bonusObj.transform.position) > 0.1f) 
		{
			bonusObj.transform.position = Vector3.MoveTowards(bonusObj.transform.position, scoreObj.transform.position, 5 * Time.deltaTime);
			yield return null;
		}

		Destroy(bonusObj);
		playerUI.scoreLabel.text = LevelManager.currGameMode.currNum.ToString("n0") + " +" + bonusScore;
	}
	
	public void DestroyBonusTimeObj()
	{
		// Removes the bonus label early.
		Destroy(bonusTimeObj);
	}

	/// <summary>
	/// Displays debug information on screen
	/// </summary>
	
	public IEnumerator HideDebugReadout(string readout)
	{
		// The readout is cleared 15 scaled seconds after being set.
		debugReadout = readout;
		yield return new WaitForSeconds(15);
		debugReadout = string.Empty;
	}

	/// <summary>
	/// Pause the game when the Steam overlay opens
	/// </summary>
	
	public void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
	{
		// The overlay opening pauses the game unless it is over.
		if (pCallback.m_bActive != 0 && !gameOver)
		{
			PauseGame();
		}
	}
	
	/// <summary>
	/// Display key notification
	/// </summary>
	
	public IEnumerator DisplayKeyNotification(string keyName, string roomName, string furnName)
	{
		// Waits for InitializeGame to create the player UI, since keys can be placed before the
		// player exists.
		while(playerUI == null)
		{
			yield return null;
		}
		
		// Keeps keyName.Length - 7 characters starting after the first underscore. For a
		// 14-character name with its underscore at index 3, that is characters 4 to 10.
		keyName = keyName.Substring(keyName.IndexOf("_")+1, keyName.Length - 7); // Cut the prefab prefix and postfix keys
		// furnName must contain "(Clone)"; everything before it is kept.
		furnName = furnName.Substring(0, furnName.IndexOf("(Clone)")); // Cut "Clone" from name
		ShowUpgradeText("There's a " + keyName + " key on the " + furnName + " in the " + roomName + "!", string.Empty, 99); // Special case text
	}

	public string GetTimeString(float t)
	{
		// Minutes wrap at each hour. Above 30 seconds it shows whole seconds, and at 30 or below
		// it shows hundredths: 125.7 gives "02:05" and 12.5 gives "00:12.50".
		int displayTimerMinutes = (int)(t % 3600 / 60);
		float displayTimerSeconds = t % 60;
		string str = string.Empty;
		
		if (t > 30) str = displayTimerMinutes.ToString("00") + ":" + ((int)displayTimerSeconds).ToString("00");
		else str = displayTimerMinutes.ToString("00") + ":" + displayTimerSeconds.ToString("00.00");
		
		return str;
	}
	
	public void UpdateTimerLabel()
	{
		// Redraws the timer text, for example after a language change.
		playerUI.timerLabel.text = Localization.Get("Time") + ": " + GetTimeString(gameTimer);
	}
}
