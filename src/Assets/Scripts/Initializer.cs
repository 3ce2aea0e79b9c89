using UnityEngine;
using Steamworks;
using System;

public enum Languages {English, Japanese};

[System.Serializable]
public class Initializer : MonoBehaviour
{
	public CatList cats;
	public ObjDatabase objs;
	public FramePhotoList catPhotos;
	public FramePhotoList otherPhotos;
	public GameObject inControlObj;
	public UILabel copyrightLabel;
	public UITexture mainLogo;
	public Languages currentLanguage;

	[Header("Fonts")]
	public UIFont englishFont;
	public UIFont japaneseFont;

	[Header("Logos")]
	public Texture2D englishLogo;
	public Texture2D japaneseLogo;

	public virtual void Awake()
	{
		Application.targetFrameRate = 60;

		int width = PlayerPrefs.GetInt("ResolutionWidth", Screen.currentResolution.width);
		int height = PlayerPrefs.GetInt("ResolutionHeight", Screen.currentResolution.height);
		int fs = PlayerPrefs.GetInt("Fullscreen", 1);
		bool fullscreen;

		// Any stored value other than 0 means fullscreen, so a missing key, which defaults to 1,
		// starts fullscreen.
		if (fs == 0)
		{
			fullscreen = false;
		}
		else
		{
			fullscreen = true;
		}

		Screen.SetResolution(width, height, fullscreen);

		if (!GameManager.gameLoaded)
		{
			if (!GameObject.Find ("InControl"))
			{
				Instantiate(inControlObj);
			}

			ControlManager.SetDefaultControls();
			ControlManager.LoadBindings();
			GameManager.Initialize(cats, objs, catPhotos, otherPhotos);
			LevelManager.currGUIState = LevelManager.GUIStates.MAIN;
			LevelManager.currCatInd = 0;
			// This matches the two fonts added next: index 0 is English and index 1 is Japanese,
			// the same order as the Languages enum.
			LevelManager.numLanguages = 2;
			LevelManager.languageList.Add(englishFont);
			LevelManager.languageList.Add(japaneseFont);

			if (PlayerPrefs.GetString("LastLanguage", "English") != currentLanguage.ToString())
			{
				// If the parse fails, TryParse leaves currentLanguage at its default value,
				// English.
				Enum.TryParse(PlayerPrefs.GetString("LastLanguage", "English"), out currentLanguage);
				Localization.language = currentLanguage.ToString();
				PlayerPrefs.SetString("LastLanguage", Localization.language);
				copyrightLabel.bitmapFont.replacement = GetLanguageFont(Localization.language);
			}
			else
			{
				Localization.language = PlayerPrefs.GetString("LastLanguage", "English");

				if (copyrightLabel)
				{
					copyrightLabel.bitmapFont.replacement = GetLanguageFont(Localization.language);
				}
			}

			if (SteamManager.Initialized)
			{
				string steamLanguage = SteamApps.GetCurrentGameLanguage();

				if (steamLanguage == string.Empty)
				{
					steamLanguage = "English";
				}

				// Capitalizes the first letter, so a Steam name such as "japanese" becomes
				// "Japanese", the form that Localization and GetLanguageFont compare against.
				steamLanguage = steamLanguage.Substring(0, 1).ToUpper() + steamLanguage.Substring(1, steamLanguage.Length - 1);

				// The Steam client language overrides the saved choice and is saved in its place.
				if (steamLanguage != Localization.language)
				{
					Localization.language = steamLanguage;
					PlayerPrefs.SetString("LastLanguage", Localization.language);
					copyrightLabel.bitmapFont.replacement = GetLanguageFont(Localization.language);
				}

				SteamStatsManager.gameID = new CGameID(SteamUtils.GetAppID());
				SteamStatsManager.userStatsReceived = Callback<UserStatsReceived_t>.Create(SteamStatsManager.OnUserStatsReceived);
				// Each leaderboard's CallResult is created and then bound with Set to the handle
				// that FindLeaderboard returns, and its handler runs when Steam answers.
				SteamStatsManager.objectiveLeaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create(new CallResult<LeaderboardFindResult_t>.APIDispatchDelegate(SteamStatsManager.OnObjectiveLeaderboardFindResult));
				SteamStatsManager.objectiveHandle = SteamUserStats.FindLeaderboard("Highest Objective Score");
				SteamStatsManager.objectiveLeaderboardFindResult.Set(SteamStatsManager.objectiveHandle, new CallResult<LeaderboardFindResult_t>.APIDispatchDelegate(SteamStatsManager.OnObjectiveLeaderboardFindResult));

				SteamStatsManager.litterboxLeaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create(new CallResult<LeaderboardFindResult_t>.APIDispatchDelegate(SteamStatsManager.OnLitterboxLeaderboardFindResult));
				SteamStatsManager.litterboxHandle = SteamUserStats.FindLeaderboard("Highest Litterbox Score");
				SteamStatsManager.litterboxLeaderboardFindResult.Set(SteamStatsManager.litterboxHandle, new CallResult<LeaderboardFindResult_t>.APIDispatchDelegate(SteamStatsManager.OnLitterboxLeaderboardFindResult));
			}
		}
	}

	public virtual void Update()
	{
		// Development hotkeys: 1 switches to English and 2 to Japanese, and neither choice is
		// saved.
		if (Application.isEditor || Debug.isDebugBuild)
		{
			if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1))
			{
				Localization.language = "English";
				copyrightLabel.bitmapFont.replacement = GetLanguageFont(Localization.language);
			}

			if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
			{
				Localization.language = "Japanese";
				copyrightLabel.bitmapFont.replacement = GetLanguageFont(Localization.language);
			}
		}
				
		if (!SteamManager.Initialized)
		{
			return;
		}

		// RequestCurrentStats returns false when the request could not be sent, so the flag stays
		// false and the request is retried next frame.
		if (!SteamStatsManager.statsRequested)
		{
			if (!SteamManager.Initialized)
			{
				SteamStatsManager.statsRequested = true;
			}
			else
			{
				SteamStatsManager.statsRequested = SteamUserStats.RequestCurrentStats();
			}
		}

		// This runs every frame, and the statsValid and achieved guards stop repeated unlocks
		// while the count stays at 22.
		if (GameManager.unlockedCats == 22)
		{
			if (SteamManager.Initialized && SteamStatsManager.statsValid && !SteamStatsManager.AchievementList[17].achievementAchieved)
			{
				SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[17]);
			}
		}
	}

	public virtual UIFont GetLanguageFont(string lang)
	{
		UIFont f = null;

		// Unknown names fall back to English, and every branch also replaces the main logo
		// texture, not just the returned font.
		switch (lang)
		{
			case "English":
			{
				f = englishFont;
				mainLogo.mainTexture = englishLogo;
				break;
			}
			case "Japanese":
			{
				f = japaneseFont;
				mainLogo.mainTexture = japaneseLogo;
				break;
			}
			default:
			{
				f = englishFont;
				mainLogo.mainTexture = englishLogo;
				break;
			}
		}

		return f;
	}
}
