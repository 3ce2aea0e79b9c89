/*
 * Keeps the run-wide game state in static fields, shared by menus, rooms and scoring without any
 * instance. The stat modifiers follow a cycle. IncrementMods adds capped gains, ChangeMods copies
 * the current values into the temp fields before raising them for a power-up, and RevertMods
 * copies that snapshot back. While roomManager reports a power-up, IncrementMods writes to the
 * snapshot instead, so gains made during the power-up are kept after the revert. ResetAllVars
 * returns progression, scoring and room lists to a fresh-run state. It leaves the temp modifiers,
 * the chosen cat and the lifetime hit statistics untouched.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using InControl;

public static class LevelManager
{
	[System.Serializable]
	public enum GUIStates {MAIN = 0, CATSELECT = 1, OPTIONS = 2, HOWTOPLAY = 3, COLLECTION = 4, CREDITS = 5, LITTERBOXOPTIONS = 6}
	
	[System.NonSerialized] public static bool swapUIButtons;
	
	/// <summary>
	/// Fonts indexed by language, added by Initializer; numLanguages is set to match their count.
	/// </summary>
	[System.NonSerialized] public static List<UIFont> languageList = new List<UIFont>();
	[System.NonSerialized] public static int numLanguages = 2;
	
	[System.NonSerialized] public static bool demoBuild = false;
	
	// Seed
	[System.NonSerialized] public static UnityEngine.Random rnd;
	[System.NonSerialized] public static int startSeed;
	[System.NonSerialized] public static int actualSeed;
	
	// Progression
	[System.NonSerialized] public static int progInd;
	[System.NonSerialized] public static bool doSetup = true;
	[System.NonSerialized] public static List<Building> currProg = new List<Building>();
	[System.NonSerialized] public static List<int> levelScores = new List<int>();
	[System.NonSerialized] public static List<string> currProgNames = new List<string>();
	[System.NonSerialized] public static int numLevelsInProg = 4;
	/// <summary>
	/// Upper limit for every modifier and temp modifier. IncrementMods and ChangeMods clamp to it,
	/// and when all four stats reach it, the max-stats reward is given.
	/// </summary>
	[System.NonSerialized] public static int modIncr = 19;

	// Photographs
	[System.NonSerialized] public static FramePhotoList currCatPhotos;
	[System.NonSerialized] public static FramePhotoList currDogPhotos;
	
	// Pet Keys
	[System.NonSerialized] public static List<GameObject> currKeys = new List<GameObject>();
	[System.NonSerialized] public static List<string> currKeys2 = new List<string>();

	// Animal Events
	[System.NonSerialized] public static List<SpecialEvent> currEvents = new List<SpecialEvent>();
	
	// Level Interruptions
	[System.NonSerialized] public static float currTimeScale = 1f;
	
	// Animator States
	[System.NonSerialized] public static List<string> catAnimStates = new List<string>();
	
	// Room Manager
	[System.NonSerialized] public static RoomManager roomManager;
	
	// Power Up Stuff
	[System.NonSerialized] public static List<string> newPhysObjs = new List<string>();
	[System.NonSerialized] public static List<string> newPhysObjsBuilding = new List<string>();
	[System.NonSerialized] public static List<GameObject> upgradePoolCommon = new List<GameObject>();
	[System.NonSerialized] public static List<GameObject> upgradePoolRare = new List<GameObject>();
	[System.NonSerialized] public static List<GameObject> powerUpPool = new List<GameObject>();
	[System.NonSerialized] public static List<Collectible> currUpgrades = new List<Collectible>();
	
	[System.NonSerialized] public static bool isLitterbox;
	[System.NonSerialized] public static bool setSeed;
	[System.NonSerialized] public static bool loadedSavedLevel;
	[System.NonSerialized] public static int litterboxSeed;

	[System.NonSerialized] public static Building currBuilding;
	[System.NonSerialized] public static Bounds currBuildingBounds;
	[System.NonSerialized] public static GameMode currGameMode;
	[System.NonSerialized] public static int currNumEvents;
	[System.NonSerialized] public static GameObject currPowerUpEffect;
	[System.NonSerialized] public static Transform currRoomTransform;
	
	// Character Selection
	[System.NonSerialized] public static Cat currCat;
	[System.NonSerialized] public static int currCatInd;
	[System.NonSerialized] public static float currCatTime;
	
	// VFX
	[System.NonSerialized] public static List<Transform> roomTransforms = new List<Transform>();
	[System.NonSerialized] public static List<Dictionary<int, List<Renderer>>> roomRendererDicts = new List<Dictionary<int, List<Renderer>>>();
	[System.NonSerialized] public static List<List<int>> adjRooms = new List<List<int>>();
	[System.NonSerialized] public static List<bool> roomsActive = new List<bool>();
	
	// ROOM TESTING
	[System.NonSerialized] public static int forceLevel = -1;
	
	// Statistics and Scoring
	[System.NonSerialized] public static int completedBuildings;
	
	[System.NonSerialized] public static int objectsHit;
	[System.NonSerialized] public static int statTotalObjectsHit;
	[System.NonSerialized] public static Dictionary<string, int> statObjectsHit = new Dictionary<string, int>();
	[System.NonSerialized] public static int currScore;
	[System.NonSerialized] public static float startTimer;
	[System.NonSerialized] public static int currMaxScore;
	[System.NonSerialized] public static Camera currMainCamera;
	[System.NonSerialized] public static GameObject spawnObj;

	// Current Buildings Major Modifiers
	[System.NonSerialized] public static GameObject uncollectedUpgrade;
	[System.NonSerialized] public static int modJump;
	[System.NonSerialized] public static int modMove;
	[System.NonSerialized] public static int modSPower;
	[System.NonSerialized] public static int modSSpeed;
	/// <summary>
	/// The snapshot of the mod values that ChangeMods takes and RevertMods restores.
	/// </summary>
	[System.NonSerialized] public static int tempJump;
	[System.NonSerialized] public static int tempMove;
	[System.NonSerialized] public static int tempSPower;
	[System.NonSerialized] public static int tempSSpeed;
		
	// Menu Stuff Important for Gameplay
	[System.NonSerialized] public static GUIStates currGUIState = GUIStates.MAIN;
	[System.NonSerialized] public static string sceneToLoad = string.Empty;
	[System.NonSerialized] public static bool mainMenuLaunched;
	[System.NonSerialized] public static bool loadGameAfterTutorial = true;

	// Resets all primary modifier stats
	public static void ResetMods()
	{
		modJump = 0;
		modMove = 0;
		modSPower = 0;
		modSSpeed = 0;
	}

	// Increments each primary stat by the displayed increment factor
	public static void IncrementMods(int mJ, int mM, int mSP, int mSS)
	{
		// If a power up isn't actively happening
		if (!roomManager.hasPowerUp)
		{
			// Limit to the max value of what the slider can display
			modJump = Mathf.Min(modJump + mJ, modIncr);
			modMove = Mathf.Min(modMove + mM, modIncr);
			modSPower = Mathf.Min(modSPower + mSP, modIncr);
			modSSpeed = Mathf.Min(modSSpeed + mSS, modIncr);
			
			// If this is the first Building where the player maxed out their stats, give a reward
			if (modJump == modIncr && modMove == modIncr && modSPower == modIncr && modSSpeed == modIncr)
			{
				// The A_MAX_STATS save flag makes the notification and the random cat unlock
				// happen once per save. The Steam achievement below is checked on its own, so it
				// is still granted when the save flag was already set.
				if (GameManager.saveData.statInts["A_MAX_STATS"] == 0)
				{
					GameManager.saveData.statInts["A_MAX_STATS"] = 1;
					GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[13]);
					
					GameManager.UnlockRandomCat();
				}
				
				if (SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[13].achievementAchieved)
				{
					SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[13]);
				}
			}
		}
		else // Modify the temporary modifier values
		{
			// During a power-up the gains go into the snapshot, which RevertMods later copies
			// back, so the gains are not lost when the power-up ends.
			tempJump = Mathf.Min(tempJump + mJ, modIncr);
			tempMove = Mathf.Min(tempMove + mM, modIncr);
			tempSPower = Mathf.Min(tempSPower + mSP, modIncr);
			tempSSpeed = Mathf.Min(tempSSpeed + mSS, modIncr);
			
			// If this is the first Building where the player maxed out their stats, give a reward
			if (tempJump == modIncr && tempMove == modIncr && tempSPower == modIncr && tempSSpeed == modIncr)
			{
				if (GameManager.saveData.statInts["A_MAX_STATS"] == 0)
				{
					GameManager.saveData.statInts["A_MAX_STATS"] = 1;
					GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[13]);
					
					GameManager.UnlockRandomCat();
				}
				
				if (SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[13].achievementAchieved)
				{
					SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[13]);
				}
			}
		}
	}
	
	/// <summary>
	/// Call this before RevertMods. It first overwrites the snapshot with the current values, then
	/// raises each stat only if its argument is higher, and -1 leaves a stat as it is. Example:
	/// modJump 5 with mJ 25 becomes 19, and with mJ 3 it stays 5. A second call before reverting
	/// replaces the snapshot with the already raised values.
	/// </summary>
	public static void ChangeMods(int mJ, int mM, int mSP, int mSS)
	{
		tempJump = modJump;
		tempMove = modMove;
		tempSPower = modSPower;
		tempSSpeed = modSSpeed;
		
		if (mJ != -1 && mJ > modJump)
		{
			modJump = Mathf.Min(mJ, modIncr);
		}
		
		if (mM != -1 && mM > modMove)
		{
			modMove = Mathf.Min(mM, modIncr);
		}
		
		if (mSP != -1 && mSP > modSPower)
		{
			modSPower = Mathf.Min(mSP, modIncr);
		}
		
		if (mSS != -1 && mSS > modSSpeed)
		{
			modSSpeed = Mathf.Min(mSS, modIncr);
		}
	}
	
	// Reverts back to the original stat increment values before power ups are added
	public static void RevertMods()
	{
		// This restores the values last stored in the temp fields, which are only meaningful after
		// ChangeMods has run.
		modJump = tempJump;
		modMove = tempMove;
		modSPower = tempSPower;
		modSSpeed = tempSSpeed;
	}
	
	// Retrieve the amount of EXP that a certain LVL is worth
	public static int GetEXP(int level)
	{
		// The result is truncated to an int. Level 0 gives 0, level 1 gives 4856, and level 2
		// gives about 15,570, because 2^1.6808 is about 3.206.
		return ((int)(4856.4883f * Mathf.Pow(level, 1.6808f)));
	}

	// Resets everything
	public static void ResetAllVars()
	{
		// Field initial values come back, such as doSetup true, numLevelsInProg 4 and forceLevel
		// -1. Lists are cleared in place, so any code holding one of these list objects sees it
		// emptied.
		doSetup = true;
		setSeed = false;
		currProg.Clear();
		progInd = 0;
		currKeys.Clear();
		completedBuildings = 0;
		numLevelsInProg = 4;
		currProgNames.Clear();
		levelScores.Clear();
		currScore = 0;
		startTimer = 0f;
		currMaxScore = 0;
		currGameMode = null;
		currRoomTransform = null;
		currEvents.Clear();
		ResetMods();
		objectsHit = 0;
		uncollectedUpgrade = null;
		currUpgrades.Clear();
		newPhysObjsBuilding.Clear();
		adjRooms.Clear();
		roomRendererDicts.Clear();
		roomsActive.Clear();
		forceLevel = -1;
		roomManager = null;
		sceneToLoad = string.Empty;
	}
}
