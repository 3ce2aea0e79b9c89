/*
 * Tracks Steam achievements, one stat and two leaderboards through static state shared across the
 * game. AchievementList pairs each AchievementID with fallback text and flags, in enum order, and
 * the enum names double as the names sent to Steam. UnlockAchievement marks and stores one
 * achievement. ResetAll clears Steam's stats and requests them again, and OnUserStatsReceived
 * handles that result by refreshing each entry's flag, name and description plus the
 * toppled-object total. The two leaderboard handlers keep the handles of leaderboards that were
 * found.
 */
using UnityEngine;
using System;
using Steamworks;

public static class SteamStatsManager {
	
	/// <summary>
	/// Values run from 0 to 33 with no gaps and match AchievementList positions, so
	/// AchievementList[(int)id] is the entry for id. Renaming a member changes the Steam
	/// achievement it addresses, since ToString() supplies the API name.
	/// </summary>
	[Serializable]
	public enum AchievementID : int
	{
	A_TUTORIAL_COMPLETE			=0,
	A_TOPPLE_1000				=1,
	A_TOPPLE_5000				=2,
	A_TOPPLE_20000				=3,
	A_OBJECTIVE_2000			=4,
	A_LITTERBOX_2000			=5,
	A_OBJECTIVE_10_LEVELS		=6,
	A_OBJECTIVE_50_LEVELS		=7,
	A_LITTERBOX_60_MINUTES		=8,
	A_PLAYTIME_30				=9,
	A_MEWSEUM_COMPLETE			=10,
	A_SUPERMARKAT_COMPLETE		=11,
	A_CATTOYS_100				=12,
	A_MAX_STATS					=13,
	A_MOUSE_1					=14,
	A_MOUSE_10					=15,
	A_LASER_POINTER_1			=16,
	A_ALL_CATS_UNLOCKED			=17,
	A_PHOTOS_10					=18,
	A_PHOTOS_100				=19,
	A_PHOTOS_200				=20,
	A_UNIQUE_OBJECTS_50			=21,
	A_UNIQUE_OBJECTS_150		=22,
	A_OBJECTIVE_COMPLETE_90		=23,
	A_AIRBORNE_3_SECONDS		=24,
	A_CARRY_1_MINUTE			=25,
	A_NO_PAWS					=26,
	A_CATURDAY					=27,
	A_MEOW_100					=28,
	A_MEOW_500					=29,
	A_ONLY_ONE					=30,
	A_NONE_TOPPLED				=31,
	A_AFK_60					=32,
	A_CREDITS					=33
	}
	
	/// <summary>
	/// Each stats result's game ID is compared with this one and results for any other ID are
	/// dropped, so it has to hold the right ID before results arrive.
	/// </summary>
	public static CGameID gameID;
	
	public static bool requested;
	public static bool statsRequested;
	public static bool statsValid;
	public static bool storeStats;
	
    /// <summary>
    /// These keep their default value until a find result reports the leaderboard as found.
    /// </summary>
    public static SteamLeaderboard_t	objectiveLeaderboard;
	public static SteamLeaderboard_t 	litterboxLeaderboard;
	public static SteamAPICall_t 		objectiveHandle;
	public static SteamAPICall_t		litterboxHandle;
	
	/// <summary>
	/// Written from the Steam stat TotalObjsToppled on each OK stats result.
	/// </summary>
	public static int totalObjsToppled;
	
    public static Callback<UserStatsReceived_t> userStatsReceived;
    public static Callback<UserStatsStored_t> userStatsStored;
    public static Callback<UserAchievementStored_t> userAchievementStored;
    
    public static CallResult<LeaderboardFindResult_t> objectiveLeaderboardFindResult;
	public static CallResult<LeaderboardFindResult_t> litterboxLeaderboardFindResult;
	
	/// <summary>
	/// Local record of one achievement; name and description start as the hard-coded text and are
	/// replaced by Steam's display text when GetAchievement succeeds.
	/// </summary>
	[Serializable]
	public class Achievement {

		public AchievementID achievementID;
		public string achievementName;
		public string achievementDesc;
		public bool achievementAchieved;
		public bool achievementLocallyAchieved;
		public bool unlocksCat;
		public bool isSecret;
		
		/// <summary>
		/// Both achieved flags start false; the achieved state is later set by UnlockAchievement or
		/// read from Steam in OnUserStatsReceived.
		/// </summary>
		public Achievement(AchievementID aID, string aN, string aD, bool uC, bool iS){
			this.achievementID = aID;
			this.achievementName = aN;
			this.achievementDesc = aD;
			this.achievementAchieved = false;
			this.achievementLocallyAchieved = false;
			this.unlocksCat = uC;
			this.isSecret = iS;
		}
	}
	
	/// <summary>
	/// The order must match AchievementID values 0 to 33 for index lookup by enum value. The two
	/// booleans at the end of each entry are unlocksCat and then isSecret.
	/// </summary>
	public static Achievement[] AchievementList = {
		new Achievement( AchievementID.A_TUTORIAL_COMPLETE, "Cat Training Complete!", "Complete the tutorial", false, false ),
		new Achievement( AchievementID.A_TOPPLE_1000, "Mess Maker", "Knock over 1,000 objects", true, false ),
		new Achievement( AchievementID.A_TOPPLE_5000, "Major Mess Maker", "Knock over 5,000 objects", true, false ),
		new Achievement( AchievementID.A_TOPPLE_20000, "Ultra Mess Maker", "Knock over 20,000 objects", false, false  ),
		new Achievement( AchievementID.A_OBJECTIVE_2000, "Objective Pro", "Get a score of 2,000 or more in Objective Mode", true, false  ),
		new Achievement( AchievementID.A_LITTERBOX_2000, "Litterbox Whiz", "Get a score of 2,000 or more in Litterbox Mode", true, false  ),
		new Achievement( AchievementID.A_OBJECTIVE_10_LEVELS, "Catastrophe", "Complete 10 levels in Objective Mode", true, false ),
		new Achievement( AchievementID.A_OBJECTIVE_50_LEVELS, "Cataclysm", "Complete 50 levels in Objective Mode", false, false ),
		new Achievement( AchievementID.A_LITTERBOX_60_MINUTES, "Time to Clean the Litterbox", "Play in Litterbox Mode for an hour", true, false ),
		new Achievement( AchievementID.A_PLAYTIME_30, "The Cat Life", "Be a cat for 30 minutes", true, false ),
		new Achievement( AchievementID.A_MEWSEUM_COMPLETE, "Night at the Mewseum", "Unlock and complete the mewseum in Objective Mode", false, false ),
		new Achievement( AchievementID.A_SUPERMARKAT_COMPLETE, "Supermarkat Sweep", "Unlock and complete the supermarkat in Objective Mode", false, false ),
		new Achievement( AchievementID.A_CATTOYS_100, "Purrfessional Cathlete", "Play with 100 cat toys", true, false ),
		new Achievement( AchievementID.A_MAX_STATS, "All Pawerful", "Max out all skills", true, false ),
		new Achievement( AchievementID.A_MOUSE_1, "Mouse Catcher", "Catch a mouse", true, false ),
		new Achievement( AchievementID.A_MOUSE_10, "Mouse Hunter", "Catch 10 mice", false, false ),
		new Achievement( AchievementID.A_LASER_POINTER_1, "Seeing Red", "Defeat the laser pointer", true, false ),
		new Achievement( AchievementID.A_ALL_CATS_UNLOCKED, "Furiends Furever", "Unlock all playable cats", false, false  ),
		new Achievement( AchievementID.A_PHOTOS_10, "Photo Gatherer", "Collect 10 photos", true, false ),
		new Achievement( AchievementID.A_PHOTOS_100, "Photo Collector", "Collect 100 photos", true, false  ),
		new Achievement( AchievementID.A_PHOTOS_200, "Photo Hoarder", "Collect 200 photos", false, false  ),
		new Achievement( AchievementID.A_UNIQUE_OBJECTS_50, "This and That", "Topple 50 unique objects", true, false ),
		new Achievement( AchievementID.A_UNIQUE_OBJECTS_150, "These and Those", "Topple 150 unique objects", false, false  ),
		new Achievement( AchievementID.A_OBJECTIVE_COMPLETE_90, "Time Trial", "Finish an objective in under 1 minute 30 seconds", false, false  ),
		new Achievement( AchievementID.A_AIRBORNE_3_SECONDS, "Hovercat", "Stay airborne for 3 seconds", true, false  ),
		new Achievement( AchievementID.A_CARRY_1_MINUTE, "Mine!", "Carry an object for 1 minute", true, false ),
		new Achievement( AchievementID.A_NO_PAWS, "Look Ma, No Paws!", "Complete an objective without using paws", true, false  ),
		new Achievement( AchievementID.A_CATURDAY, "Happy Caturday!", "Play the game on a Caturday", true, false ),
		new Achievement( AchievementID.A_MEOW_100, "Big Meowth", "Meow a lot", true, false  ),
		new Achievement( AchievementID.A_MEOW_500, "Bigger Meowth", "Meow a whole bunch", false, true  ),
		new Achievement( AchievementID.A_ONLY_ONE, "This Thing in Particular", "Only knock over 1 object in a level", false, true  ),
		new Achievement( AchievementID.A_NONE_TOPPLED, "Well Behaved", "Don't knock over anything in a level", false, true ),
		new Achievement( AchievementID.A_AFK_60, "Cat Nap", "Take a nap", false, true ),
		new Achievement( AchievementID.A_CREDITS, "Aww, Thanks!", "Read the credits", false, true )
		};
			
	public static void UnlockAchievement ( Achievement achvmnt ) 
	{
        // The local flag is set first. SetAchievement then marks it in Steam by enum name, and
        // StoreStats sends the change to Steam's servers.
        achvmnt.achievementAchieved = true;
 
        // mark it down
        SteamUserStats.SetAchievement(achvmnt.achievementID.ToString());
 
        // Store stats end effect
        SteamUserStats.StoreStats();
    }
	
	public static void ResetAll () 
	{
		// Passing true clears achievements along with stats; RequestCurrentStats then asks for
		// fresh values, delivered as a UserStatsReceived_t result.
		SteamUserStats.ResetAllStats( true );
		SteamUserStats.RequestCurrentStats();
		
	}
	
	public static void OnUserStatsReceived( UserStatsReceived_t pCallback ) 
	{
		// Nothing is read from Steam unless SteamManager reports it is initialized.
		if ( !SteamManager.Initialized )
			return;
			
        if ( gameID.m_GameID == pCallback.m_nGameID )
		{
            // On any result other than OK, statsValid keeps its value and the result code is
            // logged.
            if ( EResult.k_EResultOK == pCallback.m_eResult )
			{
                statsValid = true;
 
                // load achievements
				foreach (Achievement ach in AchievementList) 
				{
					// The out argument writes straight into achievementAchieved, and an out
					// parameter is always assigned, so the field changes even when the call
					// returns false; name and description change only on true.
					if ( SteamUserStats.GetAchievement( ach.achievementID.ToString(), out ach.achievementAchieved) )
					{
						ach.achievementName = SteamUserStats.GetAchievementDisplayAttribute( ach.achievementID.ToString(), "name" );
						ach.achievementDesc = SteamUserStats.GetAchievementDisplayAttribute( ach.achievementID.ToString(), "desc" );
					}
				}
				
				// The out argument assigns totalObjsToppled whether or not the read succeeds.
				SteamUserStats.GetStat ("TotalObjsToppled", out totalObjsToppled);
            } 
			
			else 
                Debug.Log ("RequestStats - failed, " + pCallback.m_eResult);
		}
    }
	
	public static void OnObjectiveLeaderboardFindResult ( LeaderboardFindResult_t pCallback, bool bIOFailure ) 
	{
	    // A non-zero flag means found; otherwise the stored handle keeps its earlier value.
	    if (pCallback.m_bLeaderboardFound != 0)
	        objectiveLeaderboard = pCallback.m_hSteamLeaderboard;
	    
	}
	
	public static void OnLitterboxLeaderboardFindResult ( LeaderboardFindResult_t pCallback, bool bIOFailure ) 
	{
	    // Same rule as the objective leaderboard, writing to litterboxLeaderboard.
	    if (pCallback.m_bLeaderboardFound != 0)
	        litterboxLeaderboard = pCallback.m_hSteamLeaderboard;
	    
	}
	
}
