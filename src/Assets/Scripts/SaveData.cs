/*
 * Builds and holds the game's save state: parallel name and flag lists for cats and for the
 * landscape, portrait and square photos of two photo sets, a per-type count table for each object
 * in the object database, and named int and float stats. The constructor fills all of it from the
 * game's asset lists. Cats copy their current unlocked flag, and every photo starts locked.
 * GenerateNewUnlockList carries saved flags over onto a changed name list. SavedLevels separately
 * keeps an ordered list of level type and seed pairs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SaveDatas
{
//	a serialized class that holds all data
//	PREP
//	init savedata from scratch, using parameter to prep appropiate data
	public List<String> 		catNames;
	/// <summary>
	/// Parallel to catNames: index i of each list describes the same cat, so the two lists have to
	/// grow and shrink together.
	/// </summary>
	public List<bool> 			catsUnlocked;
	
	/// <summary>
	/// Each photo name list pairs by index with the Unlocked list below it; L, P and S take the
	/// landscape, portrait and square lists of one FramePhotoList in the constructor.
	/// </summary>
	public List<String> 		catPhotosL 				= new List<String>();
	public List<bool> 			catPhotosLUnlocked 		= new List<bool>();
	public List<String> 		catPhotosP 				= new List<String>();
	public List<bool> 			catPhotosPUnlocked 		= new List<bool>();
	public List<String> 		catPhotosS 				= new List<String>();
	public List<bool> 			catPhotosSUnlocked 		= new List<bool>();
	
	public List<String> 		otherPhotosL 			= new List<String>();
	public List<bool> 			otherPhotosLUnlocked 	= new List<bool>();
	public List<String> 		otherPhotosP 			= new List<String>();
	public List<bool> 			otherPhotosPUnlocked 	= new List<bool>();
	public List<String> 		otherPhotosS 			= new List<String>();
	public List<bool> 			otherPhotosSUnlocked 	= new List<bool>();
	
	/// <summary>
	/// The outer key is an ObjList type name, the inner key an object name of that type, and the
	/// value a count that starts at 0.
	/// </summary>
	public Dictionary<String, Dictionary<String, int>> 	objHitDict 				= new Dictionary<String, Dictionary<String, int>>();
	
	/// <summary>
	/// These two depend on their field initializers, because the constructor only adds to them; the
	/// other collections are recreated inside the constructor.
	/// </summary>
	public Dictionary<String, int> 		statInts 				= new Dictionary<String, int>();
	public Dictionary<String, float> 	statFloats 				= new Dictionary<String, float>();
	
	//----------------------------------------------------------
	// Use this for initialization
	public SaveDatas ( CatList cats, ObjDatabase objDB, FramePhotoList cPhotos, FramePhotoList oPhotos ) 
	{
		objHitDict = new Dictionary<String, Dictionary<String, int>> ();
		
		//making cat name and bool lists
		catNames	= new List<String>();
		catsUnlocked = new List<bool>();
		//populating the lists with data instead of bools that are false...
		for ( int i = 0; i< cats.catList.Length; i++ )
		{
			// Index i of catList becomes index i of both lists, so the saved cat order follows the
			// CatList order.
			catNames.Add( cats.catList[i].catName );
			catsUnlocked.Add( cats.catList[i].unlocked );
		}
		
		//bools and lists for photos... same system as cats
		catPhotosL = new List<String>();
		catPhotosLUnlocked = new List<bool>();
		for ( int i = 0; i< cPhotos.landscapePhotos.Count; i++ )
		{
			catPhotosL.Add( cPhotos.landscapePhotos[i] );
			// Only photo names are copied; every photo flag starts false whatever the input holds.
			catPhotosLUnlocked.Add( false );
		}
		catPhotosP = new List<String>();
		catPhotosPUnlocked = new List<bool>();
		for ( int i = 0; i< cPhotos.portraitPhotos.Count; i++ )
		{
			catPhotosP.Add( cPhotos.portraitPhotos[i] );
			catPhotosPUnlocked.Add( false );
		}
		catPhotosS = new List<String>();
		catPhotosSUnlocked = new List<bool>();
		for ( int i = 0; i< cPhotos.squarePhotos.Count; i++ )
		{
			catPhotosS.Add( cPhotos.squarePhotos[i] );
			catPhotosSUnlocked.Add( false );
		}
		
		otherPhotosL = new List<String>();
		otherPhotosLUnlocked = new List<bool>();
		for ( int i = 0; i< oPhotos.landscapePhotos.Count; i++ )
		{
			otherPhotosL.Add( oPhotos.landscapePhotos[i] );
			otherPhotosLUnlocked.Add( false );
		}
		otherPhotosP = new List<String>();
		otherPhotosPUnlocked = new List<bool>();
		for ( int i = 0; i< oPhotos.portraitPhotos.Count; i++ )
		{
			otherPhotosP.Add( oPhotos.portraitPhotos[i] );
			otherPhotosPUnlocked.Add( false );
		}
		otherPhotosS = new List<String>();
		otherPhotosSUnlocked = new List<bool>();
		for ( int i = 0; i< oPhotos.squarePhotos.Count; i++ )
		{
			otherPhotosS.Add( oPhotos.squarePhotos[i] );
			otherPhotosSUnlocked.Add( false );
		}
		
		//object dictionary
		foreach ( ObjList ol in objDB.typeList )
		{
			Dictionary<String, int> typeDict = new Dictionary<String, int>();
			for ( int i=0; i < ol.objList.Length; i++ )
			{
				// Dictionary.Add throws ArgumentException on a repeated key, so two objects with
				// the same name in one ObjList, or two ObjLists with the same typeName, make
				// construction fail.
				typeDict.Add( ol.objList[i].name, 0);
			}
			objHitDict.Add( ol.typeName, typeDict );
		}
		
		// The A_ keys are spelled exactly like the SteamStatsManager.AchievementID member names,
		// so an enum value's ToString() gives its key here.
		statInts.Add( "A_TUTORIAL_COMPLETE", 0);
		statInts.Add( "A_TOPPLE_1000", 0);
		statInts.Add( "A_TOPPLE_5000", 0);
		statInts.Add( "A_TOPPLE_20000", 0);
		statInts.Add( "A_OBJECTIVE_2000", 0);
		statInts.Add( "A_LITTERBOX_2000", 0);
		statInts.Add( "A_OBJECTIVE_10_LEVELS", 0);
		statInts.Add( "A_OBJECTIVE_50_LEVELS", 0);
		statInts.Add( "A_LITTERBOX_60_MINUTES", 0);
		statInts.Add( "A_PLAYTIME_30", 0);
		statInts.Add( "A_MEWSEUM_COMPLETE", 0);
		statInts.Add( "A_SUPERMARKAT_COMPLETE", 0);
		statInts.Add( "A_CATTOYS_100", 0);
		statInts.Add( "A_MAX_STATS", 0);
		statInts.Add( "A_MOUSE_1", 0);
		statInts.Add( "A_MOUSE_10", 0);
		statInts.Add( "A_LASER_POINTER_1", 0);
		statInts.Add( "A_ALL_CATS_UNLOCKED", 0);
		statInts.Add( "A_PHOTOS_10", 0);
		statInts.Add( "A_PHOTOS_100", 0);
		statInts.Add( "A_PHOTOS_200", 0);
		statInts.Add( "A_UNIQUE_OBJECTS_50", 0);
		statInts.Add( "A_UNIQUE_OBJECTS_150", 0);
		statInts.Add( "A_OBJECTIVE_COMPLETE_90", 0);
		statInts.Add( "A_AIRBORNE_3_SECONDS", 0);
		statInts.Add( "A_CARRY_1_MINUTE", 0);
		statInts.Add( "A_NO_PAWS", 0);
		statInts.Add( "A_CATURDAY", 0);
		statInts.Add( "A_MEOW_100", 0);
		statInts.Add( "A_MEOW_500", 0);
		statInts.Add( "A_ONLY_ONE", 0);
		statInts.Add( "A_NONE_TOPPLED", 0);
		statInts.Add( "A_AFK_60", 0);
		statInts.Add( "A_CREDITS", 0);
		
		statInts.Add( "TutorialComplete", 0);
		statInts.Add( "TotalObjectsHit", 0);
		statInts.Add( "HighestObjective", 0);
		statInts.Add( "HighestLitterbox", 0);
		statInts.Add( "TotalMeows", 0);
		statInts.Add( "PhotosFound", 0);
		statInts.Add( "UniquePhysObjs", 0);
		statInts.Add( "CatToysPlayedWith", 0);
		statInts.Add( "MiceCaught", 0);
		statInts.Add( "LaserPointersCaught", 0);
		statInts.Add( "LevelsCompleted", 0);

		
		statFloats.Add( "TotalPlaytime", 0);
		statFloats.Add( "ObjectivePlaytime", 0);
		statFloats.Add( "LitterboxPlaytime", 0);
		
	}
	//----------------------------------------------------------
	public virtual List<bool> GenerateNewUnlockList ( List<String> dataList, List<String> nameList, List<bool> unlockList ) {
		
		// Builds a flag list aligned with dataList: each name is looked up in nameList and takes
		// the unlockList flag at that index, or false if absent. For dataList [a,b,c], nameList
		// [b,a] and unlockList [true,false], the result is [false,true,false]. IndexOf returns the
		// first match, so a repeated name uses its first flag, and unlockList must be at least as
		// long as nameList or the lookup throws.
		List<bool> tempList = new List<bool>();
		for ( int i=0; i < dataList.Count; i++ )
			if ( nameList.IndexOf(dataList[i]) != -1 )
				tempList.Add( unlockList[nameList.IndexOf(dataList[i])] );
				
			else 
				tempList.Add( false );
				
		return tempList;
		
	}
	//----------------------------------------------------------
	public virtual String LogList ( List<String> list ) {
		
		// Every entry gets a trailing newline, the last one included; an empty list logs and
		// returns an empty string.
		String temp = String.Empty;
		for ( int i=0; i < list.Count; i++ )
			temp += list[i] + "\n";
			
		Debug.Log( temp );
		return temp;
		
	}
	//----------------------------------------------------------
	//----------------------------------------------------------
	//----------------------------------------------------------
}

[Serializable]
public class SavedLevels {

	/// <summary>
	/// Positions shift down after RemoveLevel, so an index kept from before a removal may point at
	/// a different level.
	/// </summary>
	public List<LevelData>	savedLevels;
	
	public SavedLevels ()
	{
		savedLevels = new List<LevelData>();
	}
	
	public virtual void AddLevel ( int type, int seed )
	{
		savedLevels.Add( new LevelData( type, seed ) );
	}
	
	public virtual void RemoveLevel ( int ind )
	{
		// Throws ArgumentOutOfRangeException when ind is negative or not below savedLevels.Count.
		savedLevels.RemoveAt( ind );
	}
	
	[Serializable]
	public class LevelData {
		public int			levelType;
		public int			levelSeed;
		
		public LevelData ( int ind, int seed )
		{
			// The ind parameter is stored as the level type, matching the type argument passed by
			// AddLevel.
			levelType = ind;
			levelSeed = seed;
		}
	}
}
