/*
 * Keeps the game's saved progress in static fields and writes it to disk with BinaryFormatter.
 * Initialize must run first. It stores the cat, object and photo catalogs, loads purrofile.cds,
 * rebuilds it against the current catalogs through UpdateData, and then loads or creates
 * savedlevels.cds. Gameplay events such as UnlockPhoto, UnlockPhysObject, MouseCaught and
 * CatToyPlayedWith raise counters in saveData.statInts and set one-shot achievement flags. They
 * then show a notification on currUICamera, mirror the unlock to Steam when its stats are valid,
 * and may unlock a random locked cat. The cat unlock flags in saveData are matched to the
 * catalog's cat array by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public static class GameManager
{
	/// <summary>
	/// Set true only as the last step of Initialize, so it marks that saveData, savedLevels and the
	/// cat counts are all ready.
	/// </summary>
	[NonSerialized]
	public static bool gameLoaded;

	/// <summary>
	/// Count of unlocked cats. CountUnlockedCats builds it and UnlockRandomCat raises it, and that
	/// method compares it against 22.
	/// </summary>
	[NonSerialized]
	public static int unlockedCats;

	/// <summary>
	/// Prefab cloned by both notification methods. They expect a UISprite on child 0 and UILabels
	/// on children 1 and 2.
	/// </summary>
	[NonSerialized]
	public static GameObject achievementNotification;

	/// <summary>
	/// Parent for notifications. It must be assigned before any achievement or debug notification
	/// is created, because both methods call Find on its transform.
	/// </summary>
	[NonSerialized]
	public static GameObject currUICamera;

	/// <summary>
	/// The catalogs stored by Initialize. UpdateData, CountUnlockedCats and PhotoIsUnlocked read
	/// them, so those methods depend on Initialize having run.
	/// </summary>
	[NonSerialized]
	private static CatList catsGM;

	[NonSerialized]
	private static ObjDatabase objsGM;

	[NonSerialized]
	private static FramePhotoList catPhotos;

	[NonSerialized]
	private static FramePhotoList otherPhotos;

	/// <summary>
	/// Sum of all six photo list counts. PhotoIsUnlocked treats it as the exclusive upper bound of
	/// its combined index.
	/// </summary>
	[NonSerialized]
	public static int totalPhotos;

	/// <summary>
	/// The same array as catsGM.catList, so index i here matches saveData.catsUnlocked[i] after
	/// UpdateData rebuilds that list.
	/// </summary>
	[NonSerialized]
	public static Cat[] playableCats;

	[NonSerialized]
	public static ObjList[] objDatabase;

	/// <summary>
	/// Set while a save is treated as in progress; SaveData clears it at its end. UnlockPhoto reads
	/// it together with waitingToSave to choose between saving now and a delayed save.
	/// </summary>
	[NonSerialized]
	private static bool isSaving;

	[NonSerialized]
	private static bool waitingToSave;

	/// <summary>
	/// The live progress record. Every unlock and stat method changes it in place and relies on
	/// SaveData to write it out.
	/// </summary>
	[NonSerialized]
	public static SaveDatas saveData;

	[NonSerialized]
	public static SavedLevels savedLevels;

	/// <summary>
	/// Cats still locked. CountUnlockedCats fills it and UnlockRandomCat draws from it and removes
	/// entries, so it must stay in step with saveData.catsUnlocked.
	/// </summary>
	[NonSerialized]
	public static List<Cat> currLockedCats = new List<Cat>();

	public static void Initialize(CatList cats, ObjDatabase objs, FramePhotoList cPhotos, FramePhotoList oPhotos)
	{
		objsGM = objs;
		catsGM = cats;
		catPhotos = cPhotos;
		otherPhotos = oPhotos;
		playableCats = catsGM.catList;
		objDatabase = objsGM.typeList;
		// Example: cat photos with 3 landscape, 2 portrait and 1 square, plus other photos with 4,
		// 0 and 2, give totalPhotos = 12.
		totalPhotos = cPhotos.landscapePhotos.Count + cPhotos.portraitPhotos.Count + cPhotos.squarePhotos.Count + oPhotos.landscapePhotos.Count + oPhotos.portraitPhotos.Count + oPhotos.squarePhotos.Count;
		// A loaded save is rebuilt against the current catalogs and written back at once, so
		// catalog entries added or removed since the last run are reflected on disk. With no save,
		// fresh defaults are created and written instead.
		if (LoadData())
		{
			saveData = UpdateData();
			SaveData();
		}
		else
		{
			SetDefaultValues();
		}
		if (!LoadSavedLevels())
		{
			CreateSavedLevels();
		}
		// Needs saveData.catsUnlocked to hold at least one entry per catalog cat, which UpdateData
		// provides by building exactly one entry per cat.
		CountUnlockedCats();
		gameLoaded = true;
	}

	public static void SetDefaultValues()
	{
		// Replaces saveData with a new record built from the stored catalogs and overwrites
		// purrofile.cds with it.
		saveData = new SaveDatas(catsGM, objsGM, catPhotos, otherPhotos);
		SaveData();
	}

	public static bool LoadData()
	{
		bool result = false;
		// The persistentDataPath copy is checked first. When found, it is deserialized and then
		// deleted, and Initialize's following SaveData writes the data to the game folder, so
		// later runs read from there.
		if (File.Exists(RuntimeServices.op_Addition(Application.persistentDataPath, "/purrofile.cds")))
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			FileStream fileStream = File.Open(RuntimeServices.op_Addition(Application.persistentDataPath, "/purrofile.cds"), FileMode.Open);
			// The "as" cast yields null when the stream holds an object that is not a SaveDatas.
			saveData = (binaryFormatter.Deserialize(fileStream) as SaveDatas);
			fileStream.Close();
			result = true;
			File.Delete(RuntimeServices.op_Addition(Application.persistentDataPath, "/purrofile.cds"));
			Debug.Log(RuntimeServices.op_Addition("Data loaded from ", Application.persistentDataPath));
		}
		else
		{
			// Unity's dataPath is the app bundle's Contents folder on macOS and the _Data folder
			// on Windows and Linux. Going up two or one levels therefore reaches the folder that
			// holds the game; other platforms use dataPath itself.
			string saveFolder = Application.dataPath;
			if (Application.platform == RuntimePlatform.OSXPlayer)
			{
				saveFolder = RuntimeServices.op_Addition(saveFolder, "/../../");
			}
			else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer)
			{
				saveFolder = RuntimeServices.op_Addition(saveFolder, "/../");
			}
			if (File.Exists(RuntimeServices.op_Addition(saveFolder, "/purrofile.cds")))
			{
				BinaryFormatter binaryFormatter = new BinaryFormatter();
				FileStream fileStream = File.Open(RuntimeServices.op_Addition(saveFolder, "/purrofile.cds"), FileMode.Open);
				saveData = (binaryFormatter.Deserialize(fileStream) as SaveDatas);
				fileStream.Close();
				result = true;
				Debug.Log(RuntimeServices.op_Addition("Data loaded from ", saveFolder));
			}
		}
		return result;
	}

	public static void SaveData()
	{
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		string saveFolder = Application.dataPath;
		if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			saveFolder = RuntimeServices.op_Addition(saveFolder, "/../../");
		}
		else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer)
		{
			saveFolder = RuntimeServices.op_Addition(saveFolder, "/../");
		}
		// File.Create overwrites any existing file, so every save fully replaces the previous one.
		FileStream fileStream = File.Create(RuntimeServices.op_Addition(saveFolder, "/purrofile.cds"));
		binaryFormatter.Serialize(fileStream, saveData);
		fileStream.Close();
		Debug.Log(RuntimeServices.op_Addition("Data saved! At: ", saveFolder));
		// Clears the flag set by UnlockPhoto or WaitSaveData once the write has finished.
		isSaving = false;
	}

	public static void DeleteData()
	{
		// Replaces saveData with defaults that are written to disk, then rebuilds the cat counts
		// from the new record.
		SetDefaultValues();
		SaveData();
		// CountUnlockedCats only adds to the counter and the list, so both must be emptied first
		// or cats would be counted twice.
		unlockedCats = 0;
		currLockedCats.Clear();
		CountUnlockedCats();
	}

	/// <summary>
	/// Builds a new record from the current catalogs, then copies each old value whose name still
	/// exists. Names that no longer exist are dropped, and new names get defaults.
	/// </summary>
	public static SaveDatas UpdateData()
	{
		SaveDatas updatedData = new SaveDatas(catsGM, objsGM, catPhotos, otherPhotos);
		List<string> catNames = new List<string>();
		List<bool> catsUnlocked = new List<bool>();
		for (int i = 0; i < catsGM.catList.Length; i++)
		{
			catNames.Add(catsGM.catList[i].catName);
			// Example: old names [A, B] with flags [true, false] and a catalog order of [B, C, A]
			// give flags [false, C's own unlocked value, true].
			if (saveData.catNames.IndexOf(catsGM.catList[i].catName) != -1)
			{
				catsUnlocked.Add(saveData.catsUnlocked[saveData.catNames.IndexOf(catsGM.catList[i].catName)]);
			}
			else
			{
				catsUnlocked.Add(catsGM.catList[i].unlocked);
			}
		}
		updatedData.catNames = new List<string>(catNames);
		updatedData.catsUnlocked = new List<bool>(catsUnlocked);
		// Each unlock list is computed from the old saveData names and flags, and then the name
		// list is replaced with the catalog's names, so both lists line up by index.
		updatedData.catPhotosLUnlocked = GenerateNewUnlockList(catPhotos.landscapePhotos, saveData.catPhotosL, saveData.catPhotosLUnlocked);
		updatedData.catPhotosL = new List<string>(catPhotos.landscapePhotos);
		updatedData.catPhotosPUnlocked = GenerateNewUnlockList(catPhotos.portraitPhotos, saveData.catPhotosP, saveData.catPhotosPUnlocked);
		updatedData.catPhotosP = new List<string>(catPhotos.portraitPhotos);
		updatedData.catPhotosSUnlocked = GenerateNewUnlockList(catPhotos.squarePhotos, saveData.catPhotosS, saveData.catPhotosSUnlocked);
		updatedData.catPhotosS = new List<string>(catPhotos.squarePhotos);
		updatedData.otherPhotosLUnlocked = GenerateNewUnlockList(otherPhotos.landscapePhotos, saveData.otherPhotosL, saveData.otherPhotosLUnlocked);
		updatedData.otherPhotosL = new List<string>(otherPhotos.landscapePhotos);
		updatedData.otherPhotosPUnlocked = GenerateNewUnlockList(otherPhotos.portraitPhotos, saveData.otherPhotosP, saveData.otherPhotosPUnlocked);
		updatedData.otherPhotosP = new List<string>(otherPhotos.portraitPhotos);
		updatedData.otherPhotosSUnlocked = GenerateNewUnlockList(otherPhotos.squarePhotos, saveData.otherPhotosS, saveData.otherPhotosSUnlocked);
		updatedData.otherPhotosS = new List<string>(otherPhotos.squarePhotos);
		// Rebuilds hit counts for every type and object in the current database. A count is kept
		// only when both the type name and the object name existed before; otherwise it starts at
		// 0.
		Dictionary<string, Dictionary<string, int>> objHitDict = new Dictionary<string, Dictionary<string, int>>();
		int typeInd = 0;
		ObjList[] typeList = objsGM.typeList;
		int length = typeList.Length;
		while (typeInd < length)
		{
			Dictionary<string, int> typeDict = new Dictionary<string, int>();
			for (int j = 0; j < typeList[typeInd].objList.Length; j++)
			{
				if (saveData.objHitDict.ContainsKey(typeList[typeInd].typeName) && saveData.objHitDict[typeList[typeInd].typeName].ContainsKey(typeList[typeInd].objList[j].name))
				{
					// Dictionary.Add throws ArgumentException if the same object name appears
					// twice within one type; the same holds for duplicate type names at the outer
					// Add.
					typeDict.Add(typeList[typeInd].objList[j].name, saveData.objHitDict[typeList[typeInd].typeName][typeList[typeInd].objList[j].name]);
				}
				else
				{
					typeDict.Add(typeList[typeInd].objList[j].name, 0);
				}
			}
			objHitDict.Add(typeList[typeInd].typeName, typeDict);
			typeInd++;
		}
		updatedData.objHitDict = new Dictionary<string, Dictionary<string, int>>(objHitDict);
		// The keys come from the new default record, so stats it defines keep their old values or
		// start at 0, and stats it no longer defines are dropped.
		Dictionary<string, int> statInts = new Dictionary<string, int>();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(updatedData.statInts.Keys);
		while (enumerator.MoveNext())
		{
			object key = enumerator.Current;
			if (!(key is string))
			{
				key = RuntimeServices.Coerce(key, typeof(string));
			}
			string statName = (string)key;
			if (saveData.statInts.ContainsKey(statName))
			{
				statInts.Add(statName, saveData.statInts[statName]);
				UnityRuntimeServices.Update(enumerator, statName);
			}
			else
			{
				statInts.Add(statName, 0);
				UnityRuntimeServices.Update(enumerator, statName);
			}
		}
		updatedData.statInts = new Dictionary<string, int>(statInts);
		// Same key-driven carry-over as statInts, with 0f for stats that had no saved value.
		Dictionary<string, float> statFloats = new Dictionary<string, float>();
		IEnumerator floatEnumerator = UnityRuntimeServices.GetEnumerator(updatedData.statFloats.Keys);
		while (floatEnumerator.MoveNext())
		{
			object key = floatEnumerator.Current;
			if (!(key is string))
			{
				key = RuntimeServices.Coerce(key, typeof(string));
			}
			string statName = (string)key;
			if (saveData.statFloats.ContainsKey(statName))
			{
				statFloats.Add(statName, saveData.statFloats[statName]);
				UnityRuntimeServices.Update(floatEnumerator, statName);
			}
			else
			{
				statFloats.Add(statName, 0f);
				UnityRuntimeServices.Update(floatEnumerator, statName);
			}
		}
		updatedData.statFloats = new Dictionary<string, float>(statFloats);
		return updatedData;
	}

	public static bool LoadSavedLevels()
	{
		bool result = false;
		// Same two-location lookup as LoadData. A copy found in persistentDataPath is deleted and
		// immediately rewritten to the game folder by SaveLevels.
		if (File.Exists(RuntimeServices.op_Addition(Application.persistentDataPath, "/savedlevels.cds")))
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			FileStream fileStream = File.Open(RuntimeServices.op_Addition(Application.persistentDataPath, "/savedlevels.cds"), FileMode.Open);
			savedLevels = (binaryFormatter.Deserialize(fileStream) as SavedLevels);
			fileStream.Close();
			result = true;
			File.Delete(RuntimeServices.op_Addition(Application.persistentDataPath, "/savedlevels.cds"));
			SaveLevels();
			Debug.Log(RuntimeServices.op_Addition("Levels loaded from ", Application.persistentDataPath));
		}
		else
		{
			string saveFolder = Application.dataPath;
			if (Application.platform == RuntimePlatform.OSXPlayer)
			{
				saveFolder = RuntimeServices.op_Addition(saveFolder, "/../../");
			}
			else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer)
			{
				saveFolder = RuntimeServices.op_Addition(saveFolder, "/../");
			}
			if (File.Exists(RuntimeServices.op_Addition(saveFolder, "/savedlevels.cds")))
			{
				BinaryFormatter binaryFormatter = new BinaryFormatter();
				FileStream fileStream = File.Open(RuntimeServices.op_Addition(saveFolder, "/savedlevels.cds"), FileMode.Open);
				savedLevels = (binaryFormatter.Deserialize(fileStream) as SavedLevels);
				fileStream.Close();
				result = true;
			}
		}
		return result;
	}

	public static void SaveLevels()
	{
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		string saveFolder = Application.dataPath;
		if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			saveFolder = RuntimeServices.op_Addition(saveFolder, "/../../");
		}
		else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer)
		{
			saveFolder = RuntimeServices.op_Addition(saveFolder, "/../");
		}
		// Uses the same folder rules as SaveData, so the two files always sit side by side.
		FileStream fileStream = File.Create(RuntimeServices.op_Addition(saveFolder, "/savedlevels.cds"));
		binaryFormatter.Serialize(fileStream, savedLevels);
		fileStream.Close();
		Debug.Log(RuntimeServices.op_Addition("Levels saved! At: ", saveFolder));
	}

	public static void CreateSavedLevels()
	{
		Debug.Log("No saved levels found. Creating new saved levels.");
		savedLevels = new SavedLevels();
		SaveLevels();
	}

	/// <summary>
	/// Writes to disk after every added level. savedLevels must already exist, which Initialize
	/// ensures.
	/// </summary>
	public static void AddNewSavedLevel(int ind, int seed)
	{
		savedLevels.AddLevel(ind, seed);
		SaveLevels();
	}

	/// <summary>
	/// A coroutine that waits two seconds and then saves. As an iterator, its body runs only while
	/// the returned enumerator is advanced, for example by StartCoroutine on a MonoBehaviour.
	/// </summary>
	public static IEnumerator WaitSaveData()
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log("[UNITY] | Waiting to save!");
		}
		yield return new WaitForSeconds(2f);
		waitingToSave = false;
		// Clears the waiting flag and marks a save in progress just before writing; SaveData
		// resets isSaving when it finishes.
		isSaving = true;
		SaveData();
	}

	/// <summary>
	/// Maps each current name to its old flag by looking the name up in the old name list; names
	/// not found get false. Example: dataList [x, y, z], nameList [z, x] and unlockList [true,
	/// false] give [false, false, true].
	/// </summary>
	public static List<bool> GenerateNewUnlockList(List<string> dataList, List<string> nameList, List<bool> unlockList)
	{
		List<bool> newUnlockList = new List<bool>();
		int i = 0;
		while (i < dataList.Count)
		{
			if (nameList.IndexOf(dataList[i]) != -1)
			{
				newUnlockList.Add(unlockList[nameList.IndexOf(dataList[i])]);
			}
			else
			{
				newUnlockList.Add(false);
			}
			i++;
		}
		return newUnlockList;
	}

	/// <summary>
	/// Only appends and increments, with no reset, so calling it again without clearing
	/// currLockedCats and unlockedCats counts every cat twice.
	/// </summary>
	public static void CountUnlockedCats()
	{
		for (int i = 0; i < catsGM.catList.Length; i++)
		{
			if (!saveData.catsUnlocked[i])
			{
				currLockedCats.Add(catsGM.catList[i]);
			}
			else
			{
				unlockedCats++;
			}
		}
	}

	public static void UnlockRandomCat()
	{
		if (currLockedCats.Count > 0)
		{
			// The integer overload of Random.Range excludes its upper bound, so any index in the
			// locked list can be picked.
			int index = UnityEngine.Random.Range(0, currLockedCats.Count);
			// UnlockCat marks the cat and saves; the entry is then removed here so it cannot be
			// drawn again.
			UnlockCat(currLockedCats[index].catName);
			currLockedCats.RemoveAt(index);
			unlockedCats++;
			// At 22 unlocked cats, the local flag is set once with a notification. The Steam
			// unlock is tried separately whenever Steam is ready and does not show the
			// achievement, so Steam can catch up on a later unlock if it was unavailable the first
			// time.
			if (unlockedCats >= 22)
			{
				if (saveData.statInts["A_ALL_CATS_UNLOCKED"] == 0)
				{
					saveData.statInts["A_ALL_CATS_UNLOCKED"] = 1;
					CreateAchievementNotification(SteamStatsManager.AchievementList[17]);
				}
				if (SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[17].achievementAchieved)
				{
					SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[17]);
				}
			}
		}
	}

	/// <summary>
	/// Matches the cat by name and flips only flags that are still locked, relying on playableCats
	/// and catsUnlocked sharing indexes. SaveData runs even when nothing changed.
	/// </summary>
	public static void UnlockCat(string catName)
	{
		for (int i = 0; i < playableCats.Length; i++)
		{
			if (playableCats[i].catName == catName && !saveData.catsUnlocked[i])
			{
				saveData.catsUnlocked[i] = true;
				if (LevelManager.roomManager != null)
				{
					// The message wraps the localized NewCat text and the formatted name in
					// parentheses inside a markup tag pair, and it is shown only when a room
					// manager exists.
					LevelManager.roomManager.ShowUpgradeText(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("[b78c5b]", Localization.Get("NewCat")), " ("), FormatCatName(catName)), ")[-]"), string.Empty, 99);
				}
			}
		}
		SaveData();
	}

	/// <summary>
	/// Treats photoInd as an index across six lists concatenated in a fixed order: cat landscape,
	/// portrait and square, then other landscape, portrait and square. Example with counts 3, 2, 1,
	/// 4, 0, 2: index 7 passes the first three bounds (3, 5, 6), falls below 10 and reads
	/// otherPhotosLUnlocked[1]. Indexes of totalPhotos or more return false.
	/// </summary>
	public static bool PhotoIsUnlocked(int photoInd)
	{
		bool result = false;
		if (photoInd < catPhotos.landscapePhotos.Count)
		{
			result = saveData.catPhotosLUnlocked[photoInd];
		}
		else if (photoInd < catPhotos.landscapePhotos.Count + catPhotos.portraitPhotos.Count)
		{
			result = saveData.catPhotosPUnlocked[photoInd - catPhotos.landscapePhotos.Count];
		}
		else if (photoInd < catPhotos.landscapePhotos.Count + catPhotos.portraitPhotos.Count + catPhotos.squarePhotos.Count)
		{
			result = saveData.catPhotosSUnlocked[photoInd - catPhotos.landscapePhotos.Count - catPhotos.portraitPhotos.Count];
		}
		else if (photoInd < catPhotos.landscapePhotos.Count + catPhotos.portraitPhotos.Count + catPhotos.squarePhotos.Count + otherPhotos.landscapePhotos.Count)
		{
			result = saveData.otherPhotosLUnlocked[photoInd - catPhotos.landscapePhotos.Count - catPhotos.portraitPhotos.Count - catPhotos.squarePhotos.Count];
		}
		else if (photoInd < catPhotos.landscapePhotos.Count + catPhotos.portraitPhotos.Count + catPhotos.squarePhotos.Count + otherPhotos.landscapePhotos.Count + otherPhotos.portraitPhotos.Count)
		{
			result = saveData.otherPhotosPUnlocked[photoInd - catPhotos.landscapePhotos.Count - catPhotos.portraitPhotos.Count - catPhotos.squarePhotos.Count - otherPhotos.landscapePhotos.Count];
		}
		else if (photoInd < totalPhotos)
		{
			result = saveData.otherPhotosSUnlocked[photoInd - catPhotos.landscapePhotos.Count - catPhotos.portraitPhotos.Count - catPhotos.squarePhotos.Count - otherPhotos.landscapePhotos.Count - otherPhotos.portraitPhotos.Count];
		}
		return result;
	}

	/// <summary>
	/// photoList picks the saved name list in the same six-list order PhotoIsUnlocked uses. A photo
	/// is unlocked only if its name is found and it is still locked; a value outside 0 to 5 matches
	/// no case and changes nothing.
	/// </summary>
	public static void UnlockPhoto(int photoList, string photoName)
	{
		int listInd = 0;
		bool photoUnlocked = false;
		switch (photoList)
		{
		case 0:
		{
			listInd = saveData.catPhotosL.IndexOf(photoName);
			if (listInd != -1 && !saveData.catPhotosLUnlocked[listInd])
			{
				saveData.catPhotosLUnlocked[listInd] = true;
				photoUnlocked = true;
				if (LevelManager.roomManager != null)
				{
					LevelManager.roomManager.ShowUpgradeText(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Localization.Get("NewPhoto"), " ("), FormatCatName(saveData.catPhotosL[listInd])), ")"), string.Empty, 99);
				}
			}
			break;
		}
		case 1:
		{
			listInd = saveData.catPhotosP.IndexOf(photoName);
			if (listInd != -1 && !saveData.catPhotosPUnlocked[listInd])
			{
				saveData.catPhotosPUnlocked[listInd] = true;
				photoUnlocked = true;
				if (LevelManager.roomManager != null)
				{
					LevelManager.roomManager.ShowUpgradeText(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Localization.Get("NewPhoto"), " ("), FormatCatName(saveData.catPhotosP[listInd])), ")"), string.Empty, 99);
				}
			}
			break;
		}
		case 2:
		{
			listInd = saveData.catPhotosS.IndexOf(photoName);
			if (listInd != -1 && !saveData.catPhotosSUnlocked[listInd])
			{
				saveData.catPhotosSUnlocked[listInd] = true;
				photoUnlocked = true;
				if (LevelManager.roomManager != null)
				{
					LevelManager.roomManager.ShowUpgradeText(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Localization.Get("NewPhoto"), " ("), FormatCatName(saveData.catPhotosS[listInd])), ")"), string.Empty, 99);
				}
			}
			break;
		}
		case 3:
		{
			listInd = saveData.otherPhotosL.IndexOf(photoName);
			if (listInd != -1 && !saveData.otherPhotosLUnlocked[listInd])
			{
				saveData.otherPhotosLUnlocked[listInd] = true;
				photoUnlocked = true;
				if (LevelManager.roomManager != null)
				{
					LevelManager.roomManager.ShowUpgradeText(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Localization.Get("NewPhoto"), " ("), FormatCatName(saveData.otherPhotosL[listInd])), ")"), string.Empty, 99);
				}
			}
			break;
		}
		case 4:
		{
			listInd = saveData.otherPhotosP.IndexOf(photoName);
			if (listInd != -1 && !saveData.otherPhotosPUnlocked[listInd])
			{
				saveData.otherPhotosPUnlocked[listInd] = true;
				photoUnlocked = true;
				if (LevelManager.roomManager != null)
				{
					LevelManager.roomManager.ShowUpgradeText(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Localization.Get("NewPhoto"), " ("), FormatCatName(saveData.otherPhotosP[listInd])), ")"), string.Empty, 99);
				}
			}
			break;
		}
		case 5:
		{
			listInd = saveData.otherPhotosS.IndexOf(photoName);
			if (listInd != -1 && !saveData.otherPhotosSUnlocked[listInd])
			{
				saveData.otherPhotosSUnlocked[listInd] = true;
				photoUnlocked = true;
				if (LevelManager.roomManager != null)
				{
					LevelManager.roomManager.ShowUpgradeText(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Localization.Get("NewPhoto"), " ("), FormatCatName(saveData.otherPhotosS[listInd])), ")"), string.Empty, 99);
				}
			}
			break;
		}
		}
		// Logs only a name that was not found; a photo that was already unlocked passes silently.
		if (listInd == -1)
		{
			Debug.Log("Error! Photo not found!");
		}
		if (photoUnlocked)
		{
			// The increment reads the key first, so PhotosFound must exist in statInts, and
			// UpdateData keeps only keys the default record defines.
			saveData.statInts["PhotosFound"]++;
			// Thresholds of 10, 100 and 200 each set their flag once. The first two also unlock a
			// random cat, while 200 only shows the notification.
			if (saveData.statInts["PhotosFound"] >= 10)
			{
				if (saveData.statInts["A_PHOTOS_10"] == 0)
				{
					saveData.statInts["A_PHOTOS_10"] = 1;
					CreateAchievementNotification(SteamStatsManager.AchievementList[18]);
					UnlockRandomCat();
				}
				if (SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[18].achievementAchieved)
				{
					SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[18]);
				}
			}
			if (saveData.statInts["PhotosFound"] >= 100)
			{
				if (saveData.statInts["A_PHOTOS_100"] == 0)
				{
					saveData.statInts["A_PHOTOS_100"] = 1;
					CreateAchievementNotification(SteamStatsManager.AchievementList[19]);
					UnlockRandomCat();
				}
				if (SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[19].achievementAchieved)
				{
					SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[19]);
				}
			}
			if (saveData.statInts["PhotosFound"] >= 200)
			{
				if (saveData.statInts["A_PHOTOS_200"] == 0)
				{
					saveData.statInts["A_PHOTOS_200"] = 1;
					CreateAchievementNotification(SteamStatsManager.AchievementList[20]);
				}
				if (SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[20].achievementAchieved)
				{
					SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[20]);
				}
			}
			// Saves at once when no save is pending or in progress. If isSaving is still set, it
			// marks a wait and calls WaitSaveData; while waitingToSave is set, further unlocks
			// skip saving.
			if (!waitingToSave)
			{
				if (!isSaving)
				{
					isSaving = true;
					SaveData();
				}
				else
				{
					waitingToSave = true;
					WaitSaveData();
				}
			}
		}
	}

	/// <summary>
	/// Cuts the name at its first underscore, then replaces placeholder tokens with display text.
	/// Example: "Tom_02" gives "Tom" and "Pe%ntilde%a_1" gives "Peña"; a name without an underscore
	/// is used whole.
	/// </summary>
	public static string FormatCatName(string photoName)
	{
		string result = photoName;
		result = ((photoName.IndexOf("_") == -1) ? photoName : result.Substring(0, photoName.IndexOf("_")));
		if (result.Contains("%ntilde%"))
		{
			result = result.Replace("%ntilde%", "ñ");
		}
		if (result.Contains("%eacute%"))
		{
			result = result.Replace("%eacute%", "é");
		}
		if (result.Contains("%kor-olenji%"))
		{
			result = result.Replace("%kor-olenji%", "Orange");
		}
		return result;
	}

	/// <summary>
	/// Returns true only on the first hit of a known object; an unknown type or name returns false
	/// and changes nothing. Every hit raises the object's count, but the unique counter rises only
	/// when a count goes from 0 to 1.
	/// </summary>
	public static bool UnlockPhysObject(string objName, string objType)
	{
		bool result = false;
		if (saveData.objHitDict.ContainsKey(objType) && saveData.objHitDict[objType].ContainsKey(objName))
		{
			result = saveData.objHitDict[objType][objName] == 0;
			saveData.objHitDict[objType][objName]++;
			if (saveData.objHitDict[objType][objName] == 1)
			{
				saveData.statInts["UniquePhysObjs"]++;
				if (saveData.statInts["UniquePhysObjs"] >= 50)
				{
					if (saveData.statInts["A_UNIQUE_OBJECTS_50"] == 0)
					{
						saveData.statInts["A_UNIQUE_OBJECTS_50"] = 1;
						CreateAchievementNotification(SteamStatsManager.AchievementList[21]);
						UnlockRandomCat();
					}
					if (SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[21].achievementAchieved)
					{
						SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[21]);
					}
				}
				// The Steam progress popup is sent only at exactly 75 of 150 unique objects.
				if (saveData.statInts["UniquePhysObjs"] == 75 && SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[22].achievementAchieved)
				{
					Steamworks.SteamUserStats.IndicateAchievementProgress(SteamStatsManager.AchievementList[22].achievementID.ToString(), (uint)saveData.statInts["UniquePhysObjs"], 150u);
				}
				// At 150 the local flag and notification fire once, and no random cat is unlocked
				// at this tier.
				if (saveData.statInts["UniquePhysObjs"] >= 150)
				{
					if (saveData.statInts["A_UNIQUE_OBJECTS_150"] == 0)
					{
						saveData.statInts["A_UNIQUE_OBJECTS_150"] = 1;
						CreateAchievementNotification(SteamStatsManager.AchievementList[22]);
					}
					if (SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[22].achievementAchieved)
					{
						SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[22]);
					}
				}
			}
		}
		return result;
	}

	public static void CatToyPlayedWith()
	{
		// The local achievement at 100 works without Steam; the Steam part below returns early
		// when Steam is not initialized or already shows the achievement.
		saveData.statInts["CatToysPlayedWith"]++;
		if (saveData.statInts["CatToysPlayedWith"] >= 100 && saveData.statInts["A_CATTOYS_100"] == 0)
		{
			saveData.statInts["A_CATTOYS_100"] = 1;
			CreateAchievementNotification(SteamStatsManager.AchievementList[12]);
			UnlockRandomCat();
		}
		if (!SteamManager.Initialized)
		{
			return;
		}
		if (SteamStatsManager.statsValid)
		{
			if (SteamStatsManager.AchievementList[12].achievementAchieved)
			{
				return;
			}
			// Steam is told about progress at exactly 50 of 100, and the unlock is attempted on
			// every call from 100 onward.
			if (saveData.statInts["CatToysPlayedWith"] == 50)
			{
				Steamworks.SteamUserStats.IndicateAchievementProgress(SteamStatsManager.AchievementList[12].achievementID.ToString(), (uint)saveData.statInts["CatToysPlayedWith"], 100u);
			}
			else
			{
				if (saveData.statInts["CatToysPlayedWith"] >= 100)
				{
					SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[12]);
				}
			}
		}
	}

	public static void MouseCaught()
	{
		// The first catch sets A_MOUSE_1 and unlocks a random cat. Steam gets a progress popup at
		// exactly 5 of 10, and ten catches set A_MOUSE_10 without a cat unlock.
		saveData.statInts["MiceCaught"]++;
		if (saveData.statInts["MiceCaught"] >= 1)
		{
			if (saveData.statInts["A_MOUSE_1"] == 0)
			{
				saveData.statInts["A_MOUSE_1"] = 1;
				CreateAchievementNotification(SteamStatsManager.AchievementList[14]);
				UnlockRandomCat();
			}
			if (SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[14].achievementAchieved)
			{
				SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[14]);
			}
		}
		if (saveData.statInts["MiceCaught"] == 5 && SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[15].achievementAchieved)
		{
			Steamworks.SteamUserStats.IndicateAchievementProgress(SteamStatsManager.AchievementList[15].achievementID.ToString(), (uint)saveData.statInts["MiceCaught"], 10u);
		}
		if (saveData.statInts["MiceCaught"] >= 10)
		{
			if (saveData.statInts["A_MOUSE_10"] == 0)
			{
				saveData.statInts["A_MOUSE_10"] = 1;
				CreateAchievementNotification(SteamStatsManager.AchievementList[15]);
			}
			if (SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[15].achievementAchieved)
			{
				SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[15]);
			}
		}
	}

	public static void LaserPointerCaught()
	{
		// The first catch sets the flag, shows the notification and unlocks a random cat once.
		// Later calls only retry the Steam unlock while Steam does not show it.
		saveData.statInts["LaserPointersCaught"]++;
		if (saveData.statInts["LaserPointersCaught"] >= 1)
		{
			if (saveData.statInts["A_LASER_POINTER_1"] == 0)
			{
				saveData.statInts["A_LASER_POINTER_1"] = 1;
				CreateAchievementNotification(SteamStatsManager.AchievementList[16]);
				UnlockRandomCat();
			}
			if (SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[16].achievementAchieved)
			{
				SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[16]);
			}
		}
	}

	public static void CreateAchievementNotification(SteamStatsManager.Achievement achvmnt)
	{
		GameObject notification = null;
		// If the camera has a NotificationPanel child, the notification goes under that panel's
		// first grandchild and its UIGrid is repositioned after adding, so the new entry is
		// included in the layout. Otherwise the notification is attached to the camera directly
		// and placed at y = -220.
		Transform panel = currUICamera.transform.Find("NotificationPanel");
		GameObject notificationPanel = (panel != null) ? panel.gameObject : null;
		if (notificationPanel != null)
		{
			notification = NGUITools.AddChild(notificationPanel.transform.GetChild(0).GetChild(0).gameObject, achievementNotification);
			((UIGrid)notificationPanel.transform.GetChild(0).GetChild(0).GetComponent(typeof(UIGrid))).Reposition();
		}
		else
		{
			notification = NGUITools.AddChild(currUICamera, achievementNotification);
			notification.transform.localPosition = new Vector3(notification.transform.localPosition.x, -220f, notification.transform.localPosition.z);
		}
		((UISprite)notification.transform.GetChild(0).gameObject.GetComponent(typeof(UISprite))).spriteName = achvmnt.achievementID.ToString();
		((UILabel)notification.transform.GetChild(1).gameObject.GetComponent(typeof(UILabel))).text = Localization.Get(RuntimeServices.op_Addition(achvmnt.achievementID, "_Name"));
		((UILabel)notification.transform.GetChild(2).gameObject.GetComponent(typeof(UILabel))).text = Localization.Get(RuntimeServices.op_Addition(achvmnt.achievementID, "_Desc"));
	}

	public static void CreateDebugNotification(string debugText)
	{
		// Does nothing outside debug builds. It places the notification the same way as the
		// achievement version but with a fixed sprite, a DEBUG title and the given text.
		if (!Debug.isDebugBuild)
		{
			return;
		}
		GameObject notification = null;
		Transform panel = currUICamera.transform.Find("NotificationPanel");
		GameObject notificationPanel = (panel != null) ? panel.gameObject : null;
		if (notificationPanel != null)
		{
			notification = NGUITools.AddChild(notificationPanel.transform.GetChild(0).GetChild(0).gameObject, achievementNotification);
			((UIGrid)notificationPanel.transform.GetChild(0).GetChild(0).GetComponent(typeof(UIGrid))).Reposition();
		}
		else
		{
			notification = NGUITools.AddChild(currUICamera, achievementNotification);
			notification.transform.localPosition = new Vector3(notification.transform.localPosition.x, -220f, notification.transform.localPosition.z);
		}
		((UISprite)notification.transform.GetChild(0).gameObject.GetComponent(typeof(UISprite))).spriteName = "LockedAchievement";
		((UILabel)notification.transform.GetChild(1).gameObject.GetComponent(typeof(UILabel))).text = "DEBUG";
		((UILabel)notification.transform.GetChild(2).gameObject.GetComponent(typeof(UILabel))).text = debugText;
	}
}
