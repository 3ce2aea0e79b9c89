/*
 * Plays objective games through their whole progression and checks the tallies, saved statistics,
 * saved level, bonus buildings, pause menu, demo build and Steam reports. Each test drives the
 * game with Play command lines inside Fresh.Run; where a result must outlast the game, the first
 * run returns a directory and a second Fresh.Run given that directory boots again and reads back
 * what was saved. Timer pulls the text after "timer: " from a print, and TimeUp builds a wait six
 * seconds past the current level's timer.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

public class ProgressionTests
{
	/// <summary>
	/// Takes the rest of the line after "timer: ", or throws if the print has no timer.
	/// </summary>
	static string Timer(string screen) => screen.Split("timer: ")[1].Split('\n')[0];
	static string TimeUp() => "wait " + (LevelManager.currGameMode.gameTimer + 6);

	[Fact]
	public void ObjectiveGoesThroughTheProgressionToTheFinalScoreAndSavesTheStatistics()
	{
		string dir = Fresh.Run(() =>
		{
			Play.Home();
			Play.Objective(1);
			string[] buildings = new string[4];
			for (int i = 0; i < 4; i++)
			{
				buildings[i] = LevelManager.currBuilding.buildingName + " " + LevelManager.actualSeed;
				string before = Play.Run("print"), after = Play.Run("wait 2", "print");
				// An ordinal comparison of the two timer texts: the later print should sort lower,
				// as a counting-down timer of equal width does.
				Assert.True(string.CompareOrdinal(Timer(after), Timer(before)) < 0, before + after);
				// KnockAll knocks standing objects down until the level leaves MAIN, which ends
				// the level before the box is entered.
				Play.KnockAll();
				string tally = Play.IntoBox();
				// The first three levels end with "Level complete!" and "Next"; the fourth ends
				// the game.
				Assert.Contains("EndGameLabel: " + (i < 3 ? "Level complete!" : "Game over"), tally);
				Assert.Contains("NextLabel: " + (i < 3 ? "Next" : "Continue"), tally);
				Assert.Contains((i < 3 ? "Total Score: " : "Final Score: ") + LevelManager.currScore.ToString("n0"), tally);
				// The tally's second label lists the level scores joined by " | ", and these must
				// add up to the total, e.g. "120 | 340" gives 460.
				Assert.Equal(LevelManager.currScore, tally.Split("NewTallyLabel2: ")[1].Split('\n')[0].Split(" | ").Sum(int.Parse));
				Assert.Equal(i + 1, GameManager.saveData.statInts["LevelsCompleted"]);
				if (i == 3) Assert.Equal(LevelManager.currScore, GameManager.saveData.statInts["HighestObjective"]);
				Play.Run("click NextButton", "wait 3");
			}
			// The last two levels are both Mansion, and including the seed keeps all four entries
			// distinct.
			Assert.Equal(new[] { "Apartment", "House", "Mansion", "Mansion" }, buildings.Select(b => b.Split(' ')[0]));
			Assert.Equal(4, buildings.Distinct().Count());
			Assert.Contains("menu: MAIN", Play.Run("print"));
			Assert.Empty(LevelManager.currProg);
		});
		// This run boots over the directory the first run returned, so it sees that run's
		// statistics.
		Fresh.Run(() =>
		{
			Play.Boot();
			Assert.Equal(4, GameManager.saveData.statInts["LevelsCompleted"]);
			Assert.True(GameManager.saveData.statInts["HighestObjective"] > 0);
			Assert.True(GameManager.saveData.statFloats["ObjectivePlaytime"] > 8f);
			// Only objective play happened in this save, so objective and total playtime match.
			Assert.Equal(GameManager.saveData.statFloats["ObjectivePlaytime"], GameManager.saveData.statFloats["TotalPlaytime"]);
		}, dir);
	}

	[Fact]
	public void TimeUpEndsTheGameWithTheFailureTallyAndKeepsTheSavedLevel()
	{
		string dir = Fresh.Run(() =>
		{
			Play.Home();
			Play.Objective(2);
			// KnockAll(3) stops once the level count reaches 3, and that count is the score the
			// tally must show.
			Play.KnockAll(3);
			int score = LevelManager.currGameMode.currNum;
			Assert.Contains("SaveLevelLabel: Saved!", Play.Run("key Escape", "click SaveLevelButton", "print"));
			// Once saved, the save button takes no further clicks.
			Assert.Contains("takes no clicks", Play.Run("click SaveLevelButton"));
			string tally = Play.Run("key Escape", TimeUp(), "print");
			Assert.Contains("state: END", tally);
			Assert.Contains("EndGameLabel: Game over", tally);
			Assert.Contains("NewTallyScore: Score: " + score + "\n", tally);
			Assert.Contains("Final Score: " + score, tally);
			Assert.Contains("NextLabel: Continue", tally);
			Assert.Equal(score, GameManager.saveData.statInts["HighestObjective"]);
			Assert.Equal(0, GameManager.saveData.statInts["LevelsCompleted"]);
			Assert.Contains("menu: MAIN", Play.Run("click NextButton", "frames 2", "print"));
			Assert.Empty(LevelManager.currProg);
		});
		Fresh.Run(() =>
		{
			Play.Boot();
			// The saved building and seed survive the game over and a new boot.
			Assert.EndsWith("saved level: Apartment seed 2\n", Play.Run("print save"));
		}, dir);
	}

	[Fact]
	public void ACollectedKeyPutsItsBonusBuildingNextAndTheProgressionGoesOnAfterIt()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			Play.Objective(6);
			Collectible key = Object.FindObjectsOfType(typeof(Collectible)).Cast<Collectible>().First(c => c.collType == CollTypes.KEY);
			// The bonus building's title comes from the localized key "Lv" plus its building name.
			string bonus = key.bonusBuilding.buildingName, title = Localization.Get("Lv" + bonus);
			Assert.Contains(title + " unlocked!", Play.Run("trigger " + key.name + " FPSController(Clone)", "print"));
			Play.KnockAll();
			string tally = Play.IntoBox();
			Assert.Contains("EndGameLabel: Bonus level: " + title + "!", tally);
			// The bonus level takes the second slot of the tally, pushing the later levels to 3, 4
			// and 5.
			Assert.Contains("NewTallyLabel1: Level 1:  | " + title + ":  | Level 3:  | Level 4:  | Level 5: ", tally);
			Play.Run("click NextButton", "wait 3");
			Assert.Equal(bonus, LevelManager.currBuilding.buildingName);
			Assert.True(LevelManager.currBuilding.bonusLevel);
			// time running out in a bonus level does not end the game
			Assert.Contains("NextLabel: Next", Play.Run(TimeUp(), "print"));
			Assert.Equal(1, GameManager.saveData.statInts["LevelsCompleted"]);
			Play.Run("click NextButton", "wait 3");
			// After the bonus level the progression goes on to the House, with four levels left.
			Assert.Equal("House", LevelManager.currBuilding.buildingName);
			Assert.Equal(4, LevelManager.currProg.Count);
		});
	}

	[Fact]
	public void PauseStopsTimeAndResumeOptionsAndQuitWork()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			Play.Objective(3);
			Play.KnockAll(2);
			string paused = Play.Run("key Escape", "print");
			Assert.Contains("state: PAUSED", paused);
			Assert.Contains("PauseTitle: Pawsed", paused);
			Assert.DoesNotContain("ScoreLabel", paused);
			PlayerUI ui = LevelManager.roomManager.playerUI;
			Assert.True(ui.statMoveBar.gameObject.activeInHierarchy);
			// Stat bars show a modifier as a fraction of 19, e.g. 0 gives 0 and 19 gives 1.
			Assert.Equal(LevelManager.modJump / 19f, ui.statJumpBar.value);
			Assert.Equal(0f, Time.timeScale);
			// With time scale 0 the timer text stays the same across a two-second wait.
			Assert.Equal(Timer(paused), Timer(Play.Run("wait 2", "print")));
			Assert.Contains("state: MAIN", Play.Run("key Escape", "print"));
			Assert.Equal(1f, Time.timeScale);
			Assert.Contains("state: PAUSED", Play.Run("pad Start 1", "frames 1", "pad Start 0", "print"));
			Assert.Contains("state: MAIN", Play.Run("click ResumeButton", "print"));
			Assert.Contains("options: MainControls", Play.Run("key Escape", "click OptionsButton", "print"));
			// The FOV slider at its end, once saved, gives a camera field of view of 110.
			Play.Run("drag FOVSlider 1", "click OptionsSaveButton");
			Assert.Equal(110f, LevelManager.roomManager.playerCamera.fieldOfView);
			Assert.Contains("ResumeButton/Label: Resume", Play.Run("click OptionsBackButton", "print"));
			Assert.Contains("menu: MAIN", Play.Run("click QuitButton", "frames 2", "print"));
			Assert.Empty(LevelManager.currProg);
			Assert.Equal(0, LevelManager.currScore);
			Assert.True(GameManager.saveData.statFloats["ObjectivePlaytime"] > 2f);
		});
	}

	[Fact]
	public void TheDemoBuildsOptionsButtonRestartsTheGame()
	{
		Fresh.Run(() =>
		{
			// Scenes.demoBuild must be set before Play.Home so the demo menus are the ones loaded.
			Scenes.demoBuild = true;
			Play.Home();
			Play.Objective(4);
			Play.KnockAll(2);
			int seed = LevelManager.actualSeed;
			Assert.DoesNotContain("BugButton", Play.Run("key Escape", "print"));
			// In the demo build the options button restarts the level with a new seed and the goal
			// back at zero.
			string restarted = Play.Run("click OptionsButton", "wait 1", "print");
			Assert.Contains("state: MAIN (intro)", restarted);
			Assert.Contains("goal: 0/", restarted);
			Assert.NotEqual(seed, LevelManager.actualSeed);
			Assert.Contains("scene: MainMenuDemo", Play.Run("wait 4", "key Escape", "click QuitButton", "frames 2", "print"));
			Play.Run("click OptionsButton", "click OtherTab", "click ReplayTutorialButton", "wait 4");
			Play.KnockTutorial();
			Play.IntoBox();
			Assert.Contains("scene: MainMenuDemo", Play.Run("click NextButton", "wait 1", "print"));
		});
	}

	[Fact]
	public void EachAchievementIsRecordedOnceWithItsNotification()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			Play.Objective(5);
			// Each counter sits just below the threshold its achievement id names, so one more
			// event during the level crosses it.
			GameManager.saveData.statInts["TotalObjectsHit"] = 999;
			GameManager.saveData.statInts["UniquePhysObjs"] = 49;
			GameManager.saveData.statInts["CatToysPlayedWith"] = 99;
			LevelManager.currCatTime = 1799.99f;
			Play.KnockAll(1);
			GameManager.MouseCaught();
			GameManager.MouseCaught();
			GameManager.LaserPointerCaught();
			GameManager.CatToyPlayedWith();
			GameManager.CatToyPlayedWith();
			Play.KnockAll();
			Play.Run("frames 2");
			string[] ids = { "A_TOPPLE_1000", "A_UNIQUE_OBJECTS_50", "A_MOUSE_1", "A_LASER_POINTER_1", "A_CATTOYS_100", "A_PLAYTIME_30", "A_OBJECTIVE_COMPLETE_90", "A_NO_PAWS" };
			// Each achievement notification is read as its sprite name, the text of its Name
			// label, and the text of its third child's label.
			var shown = LevelManager.roomManager.playerUI.menuCamera.GetComponentsInChildren(typeof(UILabel)).Cast<UILabel>().Where(l => l.name == "Name")
				.Select(l => (l.transform.parent.GetChild(0).GetComponent<UISprite>().spriteName, l.text, l.transform.parent.GetChild(2).GetComponent<UILabel>().text)).ToList();
			// Sorting both sides checks that every id shows exactly once and no other appears.
			Assert.Equal(ids.Order(), shown.Select(s => s.Item1).Order());
			Assert.All(ids, id => Assert.Equal(1, GameManager.saveData.statInts[id]));
			Assert.Contains(("A_MOUSE_1", "Mouse Catcher", "Catch a mouse"), shown);
			Assert.Equal(2, GameManager.saveData.statInts["MiceCaught"]);
			Assert.Equal(new[] { true, true, true }, GameManager.saveData.catsUnlocked.ToArray());
		});
	}

	[Fact]
	public void SteamGetsTheAchievementsStatsAndTheLeaderboardScore()
	{
		Fresh.Run(() =>
		{
			// Steam is set up before booting, and A_CREDITS is set first so the stats read after
			// RunCallbacks already hold it.
			SteamManager.InitializeForTest();
			SteamUserStats.SetAchievement("A_CREDITS");
			Play.Home();
			Play.Objective(7);
			SteamAPI.RunCallbacks();
			Assert.True(SteamStatsManager.statsValid);
			// The test expects list entry 33 to reflect A_CREDITS and entry 14 to reflect
			// A_MOUSE_1, unset until the mouse is caught.
			Assert.True(SteamStatsManager.AchievementList[33].achievementAchieved);
			Assert.False(SteamStatsManager.AchievementList[14].achievementAchieved);
			GameManager.MouseCaught();
			SteamUserStats.GetAchievement("A_MOUSE_1", out bool achieved);
			Assert.True(achieved && SteamStatsManager.AchievementList[14].achievementAchieved);
			Play.KnockAll(3);
			Play.Run(TimeUp());
			// Time running out ends the game, which uploads the final score to the leaderboard.
			Assert.True(SteamAPI.GetUploadedScoreForTest("Highest Objective Score", out int score));
			Assert.Equal(LevelManager.currScore, score);
			SteamUserStats.GetStat("TotalObjsToppled", out int toppled);
			Assert.Equal(GameManager.saveData.statInts["TotalObjectsHit"], toppled);
		});
	}
}
