// The start: the scenes the game loads, in build order, each built from the root objects it would hold, their fields on the shipped assets.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds each scene's root objects in code and registers the builders with the engine by scene
/// name, so a level load runs Menu or Level.
/// </summary>
public static class Scenes
{
	// The demo build: its menu scene is "MainMenuDemo" and its levels are set to the demo.
	public static bool demoBuild;

	/// <summary>
	/// Program sets demoBuild before this call, since the menu scene's name is fixed here while
	/// Level reads the flag again each time a level is built.
	/// </summary>
	public static void Register()
	{
		// Registered first, the menu is what Commands.Boot loads as level 0.
		Engine.RegisterScene(demoBuild ? "MainMenuDemo" : "MainMenuNewTest", Menu);
		Engine.RegisterScene("ProceduralGeneration", () => Level(false));
		Engine.RegisterScene("Tutorial", () => Level(true));
	}

	static T Load<T>(string path) where T : Object
	{
		Object o = Resources.Load(path);
		// A prefab asked for as a component type yields that component from its root, so
		// Load<UISprite> gives the prefab's UISprite; Load<GameObject> gives the prefab itself,
		// and a type mismatch gives null.
		return o is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent(typeof(T)) as T : o as T;
	}

	static GameObject Spawn(string prefab, string name, Vector3 position)
	{
		// Renaming drops the "(Clone)" Unity appends, so Commands.Find reaches spawned objects by
		// the name given here.
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(prefab));
		go.name = name;
		go.transform.position = position;
		return go;
	}

	static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

	static void Menu()
	{
		Initializer init = new GameObject("Initializer").AddComponent<Initializer>();
		init.cats = Load<CatList>("Data/CatList");
		init.objs = Load<ObjDatabase>("Data/ObjDatabase");
		init.catPhotos = Load<FramePhotoList>("Data/Photos/CatPhotos");
		init.otherPhotos = Load<FramePhotoList>("Data/Photos/OtherPetPhotos");
		init.inControlObj = Load<GameObject>("Prefabs/Menu/InControl");
		init.englishFont = Load<UIFont>("Prefabs/Menu/EnglishFont");
		init.japaneseFont = Load<UIFont>("Prefabs/Menu/JapaneseFont");
		init.englishLogo = Load<Texture2D>("Art/LogoEnglish");
		init.japaneseLogo = Load<Texture2D>("Art/LogoJapanese");
		Transform ui = Spawn("Prefabs/Menu/MainMenu", "MainMenu", Vector3.zero).transform.GetChild(0);
		init.copyrightLabel = ui.Find("Copyright").GetComponent<UILabel>();
		init.mainLogo = ui.Find("Logo").GetComponent<UITexture>();
	}

	// A level: the room manager with its prefabs and data, the floor (the building generator in a level), the room light.
	// The tutorial's room is fixed: a table holding the objects to knock over, the spawn point and the transition box.
	static void Level(bool tutorial)
	{
		GameObject managerObj = new GameObject("Room Manager");
		RoomManager rm = managerObj.AddComponent<RoomManager>();
		rm.isTutorial = tutorial;
		rm.demoBuild = demoBuild;
		rm.playerPrefab = Load<GameObject>("Prefabs/Player/FPSController");
		rm.catObj = Load<GameObject>("Prefabs/Cats/CatAnimation");
		rm.spinCamera = Load<GameObject>("Prefabs/Player/SpinCamera");
		rm.spinUI = Load<GameObject>("Prefabs/UI/SpinUI");
		rm.treasureBox = Load<GameObject>("Prefabs/Level/TreasureBox");
		rm.upgradeBox = Load<GameObject>("Prefabs/Level/RouletteBox");
		rm.transitionBox = Load<GameObject>("Prefabs/Level/TransitionBox");
		// The animator controller exists only as a named object.
		rm.catAnimController = new RuntimeAnimatorController { name = "CatAnimator" };
		rm.defaultCat = Load<Cat>("Data/Cats/Nippy");
		rm.debugAnimStates = new List<string> { "Idle", "Groom", "Stretch" };
		rm.sleepParticles = Load<GameObject>("Prefabs/Level/SleepParticles");
		rm.eventUI = Load<GameObject>("Prefabs/UI/EventBadge");
		rm.loadingScreen = Load<GameObject>("Prefabs/UI/LoadingScreen");
		rm.buildingList2 = new List<BuildingType> { BuildingType.Apartment, BuildingType.House, BuildingType.Mansion, BuildingType.Mansion };	// one a level of the progression (LevelManager.numLevelsInProg)
		rm.bonusKeys2 = new List<string> { "Museum", "Supermarket" };
		foreach (string e in new[] { "DiscoLights", "DimLights", "LowGravity", "MouseHunt", "LaserDrone" }) rm.specialEvents.Add(Load<SpecialEvent>("Data/Events/" + e));
		rm.introMotives = Load<MotiveTextList>("Data/MotiveTextList");
		rm.photosCats = Load<FramePhotoList>("Data/Photos/CatPhotos");
		rm.photosDogs = Load<FramePhotoList>("Data/Photos/OtherPetPhotos");
		// The ceiling Surface builds sits on this Wall layer too.
		rm.physLayerMask = LayerMask.GetMask("Wall");
		rm.particlePoolMax = 10;
		rm.fallParticles = Load<GameObject>("Prefabs/Level/FallParticles");
		rm.tickerSprite = Load<UISprite>("Prefabs/UI/PhysObjSprite");
		rm.upgradeSprite = Load<UISprite>("Prefabs/UI/UpgradeIcon");
		rm.upgradeIndicator = Load<UILabel>("Prefabs/UI/Indicator");
		rm.bonusTimeLabel = Load<UILabel>("Prefabs/UI/BonusTimeLabel");
		rm.achNotif = Load<GameObject>("Prefabs/UI/AchievementNotification");
		rm.audioSourceMusic = managerObj.AddComponent<AudioSource>();
		rm.audioSourceMusic.loop = true;
		rm.audioSourceSFX = managerObj.AddComponent<AudioSource>();
		// Three sources on the manager object: the looping music one and two effects sources.
		rm.audioSourceSFX2 = managerObj.AddComponent<AudioSource>();
		rm.winSound = Clip("Win", 2f);
		rm.levelUpSound = Clip("LevelUp", 1f);
		rm.timeWarningSound = Clip("TimeWarning", 1f);
		rm.eventStartSound = Clip("EventStart", 1f);
		rm.audioControl = managerObj.AddComponent<AudioSourceControl>();
		rm.audioControl.musicPlayer = rm.audioSourceMusic;
		// With all three handed over, AudioSourceControl.UpdateVolumes sets the music volume on
		// the first and the effects volume on the other two.
		rm.audioControl.sfxPlayers.AddRange(new[] { rm.audioSourceSFX, rm.audioSourceSFX2 });
		rm.audioPoolMax = 10;
		rm.audioObj = Load<GameObject>("Prefabs/Level/AudioObject");
		GameObject light = new GameObject("Room Light");
		light.transform.position = new Vector3(0f, 10f, 0f);
		// Tilted 50 degrees down and turned -30 degrees about the vertical axis.
		light.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
		rm.roomLight = light.AddComponent<Light>();
		rm.roomLight.type = LightType.Directional;

		// The same material objects go both onto the surfaces and to the generator or tutorial, so
		// whatever either sets on them shows on the floor and ceiling; the wall material is only
		// handed on.
		Material floorMat = new Material((Shader)null) { name = "Floor" }, ceilingMat = new Material((Shader)null) { name = "Ceiling" }, wallMat = new Material((Shader)null) { name = "Wall" };
		GameObject floor = Surface("Floor", floorMat), ceiling = Surface("Ceiling", ceilingMat);
		if (!tutorial)
		{
			// In a procedural level the floor object carries the building generator and the method
			// returns, so none of the tutorial setup below runs.
			BuildingGenerator gen = floor.AddComponent<BuildingGenerator>();
			gen.upgradeList = Load<UpgradeList>("Data/UpgradeList");
			gen.powerUpList = Load<PowerUpList>("Data/PowerUpList");
			gen.roomSpace = Load<GameObject>("Prefabs/Level/RoomTrigger");
			gen.spawnObj = Load<GameObject>("Prefabs/Level/SpawnPoint");
			gen.ceiling = ceiling;
			gen.floorMat = floorMat;
			gen.ceilingMat = ceilingMat;
			gen.wallMat = wallMat;
			// A copy, so changes to the generator's list leave the room manager's untouched.
			gen.buildingList2 = new List<BuildingType>(rm.buildingList2);
			return;
		}
		// With the floor's -90 degree turn this spans 12 by 12 units across the ground and 1 unit
		// of thickness; the -0.5 centre puts it from y -1 to 0.
		floor.GetComponent<BoxCollider>().size = new Vector3(12f, 12f, 1f);
		// The ceiling's collider, centred +0.5 outward, then spans y 5 to 6.
		ceiling.transform.position = new Vector3(0f, 5f, 0f);
		Tutorial tut = new GameObject("TutorialObject").AddComponent<Tutorial>();
		tut.floorMat = floorMat;
		tut.ceilingMat = ceilingMat;
		tut.wallMat = wallMat;
		tut.floorTex = new Texture2D(256, 256) { name = "TutorialFloor" };
		tut.ceilingTex = new Texture2D(256, 256) { name = "TutorialCeiling" };
		tut.wallTexs.Add(new Texture2D(256, 256) { name = "TutorialWall" });
		tut.boxMesh = new Mesh { name = "TBox" };
		tut.boxOutline = new Mesh { name = "TBoxOutline" };
		tut.boxOpenMesh = new Mesh { name = "TBoxOpen" };
		tut.boxOpenOutline = new Mesh { name = "TBoxOpenOutline" };
		tut.backgroundMusic = Clip("TutorialTheme", 90f);
		Spawn("Prefabs/Furniture/CoffeeTable", "Table", new Vector3(0f, 0f, 2f)).GetComponent<DisableRenderers>().enabled = false;	// no generated rooms to cull by
		Transform physObjs = new GameObject("PhysObjs").transform;
		string[] targets = { "Mug", "RubberDuck", "YarnBall" };
		for (int i = 0; i < targets.Length; i++)
			Spawn("Prefabs/Objects/" + targets[i], targets[i], new Vector3(0.4f * i - 0.4f, 0.55f, 2f)).transform.SetParent(physObjs, true);
		// The player starts 4 units back from the table along z.
		rm.forceSpawnObj = Spawn("Prefabs/Level/SpawnPoint", "SpawnPoint", new Vector3(0f, 0.1f, -2f));
		Spawn("Prefabs/Level/TransitionBox", "Transition Box", new Vector3(3f, 0f, 3f));
	}

	// A level's floor or ceiling: modelled Z-up like the generated parts, its collider on the outer side of the surface.
	static GameObject Surface(string name, Material mat)
	{
		GameObject go = new GameObject(name);
		bool floor = name == "Floor";
		// Only the floor is tagged Floor; the ceiling goes on the Wall layer.
		go.tag = floor ? "Floor" : "Untagged";
		go.layer = LayerMask.NameToLayer(floor ? "Floor" : "Wall");
		go.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().sharedMaterial = mat;
		// The -90 degree turn about X points local Z up, so -0.5 on Z puts the floor's collider
		// below its surface and +0.5 puts the ceiling's above it.
		go.AddComponent<BoxCollider>().center = new Vector3(0f, 0f, floor ? -0.5f : 0.5f);
		return go;
	}
}
