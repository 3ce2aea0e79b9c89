/*
 * Exercises the main menu and its panels through the same Fresh.Run and Play helpers. It covers
 * which buttons home offers, cat select, litterbox seeds and saved levels, the options pages and
 * key bindings, the collection, the credits and where the save files live. The test bodies capture
 * nothing, so the data folder one Fresh.Run returns and the next receives is the only link between
 * game starts. Through that folder the tests check what must survive a restart, such as a
 * completed tutorial or a moved save, while each body reads back what a single start changes.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void HomeOffersTheTutorialFirstThenEachButtonOpensItsPanel()
	{
		// In the first run no TutorialComplete stat exists yet, so home offers only the tutorial;
		// the stat is set and saved to the folder that the second run reuses.
		string dir = Fresh.Run(() =>
		{
			Play.Boot();
			string home = Play.Run("print");
			Assert.Contains("TutorialButton/Label", home);
			Assert.DoesNotContain("ObjectiveButton", home);
			Assert.DoesNotContain("LitterboxButton", home);
			GameManager.saveData.statInts["TutorialComplete"] = 1;
			GameManager.SaveData();
			Assert.Contains("scene: Tutorial", Play.Run("click TutorialButton", "print"));
		});
		Fresh.Run(() =>
		{
			Play.Boot();
			string home = Play.Run("print");
			Assert.Contains("ObjectiveButton/Label", home);
			Assert.Contains("LitterboxButton/Label", home);
			Assert.DoesNotContain("TutorialButton", home);
			// Each tuple is the button, the menu it opens and the back button that returns to
			// MAIN.
			foreach ((string button, string menu, string back) in new[] { ("CollectionButton", "COLLECTION", "CollectionPanel/BackButton"),
				("OptionsButton", "OPTIONS", "OptionsBackButton"), ("CreditsButton", "CREDITS", "CreditsPanel/BackButton") })
			{
				Assert.Contains("menu: " + menu, Play.Run("click " + button, "print"));
				Assert.Contains("menu: MAIN", Play.Run("click " + back, "print"));
			}
			RandomizeMenuWall wall = Play.On<RandomizeMenuWall>("MenuWall");
			Assert.Contains(Play.On<MeshRenderer>("MenuWall").sharedMaterial.mainTexture, wall.wallTexs);
			Assert.Equal(1f, RenderSettings.ambientLight.r);
			Transform cam = GameObject.Find("Main Camera").transform;
			// The half-second wait lets the camera finish its move; Unity's Vector3 == allows only
			// a tiny tolerance.
			Assert.Contains("menu: CATSELECT", Play.Run("click ObjectiveButton", "wait 0.5", "print"));
			Assert.True(cam.position == GameObject.Find("CatSelectView").transform.position);
			Assert.Contains("menu: MAIN", Play.Run("click CatSelectPanel/BackButton", "wait 0.5", "print"));
			Assert.True(cam.position == GameObject.Find("StartView").transform.position);
			Play.Run("click QuitButton");
			Assert.True(Engine.QuitRequested);
		}, dir);
	}

	[Fact]
	public void ALockedCatCannotBeChosenAndGoStartsTheLevelWithTheChosenCat()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			GameManager.UnlockCat("Magoo");
			Play.Run("click ObjectiveButton");
			// Unlocking Magoo still leaves three slots, with Socks at index 2 shown as locked.
			Assert.Equal(3, GameObject.Find("CatGrid").transform.childCount);
			Assert.Contains("NamePlate: Socks (LOCKED)", Play.Run("hover 2", "click 2", "print"));
			// Clicking a locked cat selects nothing, so no Go button appears; choosing index 1
			// brings it back.
			Assert.False(GameObject.Find("GoButton"));
			Assert.Contains("GoButton/Label: Go!", Play.Run("click 1", "print"));
			Assert.Contains("scene: ProceduralGeneration", Play.Run("click GoButton", "wait 4", "print"));
			Assert.Equal("Magoo", LevelManager.currCat.catName);
			// The paw texture sits three children deep under the player controller.
			Assert.Equal("MagooPaw", GameObject.Find("FPSController(Clone)").transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<MeshRenderer>().material.mainTexture.name);
		});
	}

	[Fact]
	public void ALitterboxSeedGivesOneLayoutThatCanBeSavedReplayedAndDeleted()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			// The arrows go left once and right twice to reach House, which is asserted below, and
			// then the seed 4321 is typed.
			string layout = Play.Run("click LitterboxButton", "click 0", "click GoButton", "click LevelLeft", "click LevelRight", "click LevelRight", "select SeedInput", "type 4321",
				"click StartButton", "wait 4", "print layout");
			Assert.StartsWith("building: House", layout);
			Assert.Contains("seed 4321", layout);
			// Saving from the pause menu adds slot SL_0, which shows its seed.
			Assert.Contains("SL_0/SeedLabel: 4321", Play.Run("key Escape", "click SaveLevelButton", "click QuitButton", "wait 1", "print"));
			Play.Run("select SL_0");
			// Keyboard navigation moves down from the seed input to the new slot.
			Assert.Equal(GameObject.Find("SL_0"), Play.On<UIKeyNavigation>("SeedInput").onDown);
			// Replaying the slot must give the first layout exactly, in litterbox mode and without
			// a save button.
			Assert.Equal(layout, Play.Run("click SL_0", "wait 4", "print layout"));
			Assert.True(LevelManager.isLitterbox);
			Assert.False(GameObject.Find("SaveLevelButton"));
			Play.Run("key Escape", "click QuitButton", "wait 1", "click SL_0/DeleteButton");
			Assert.False(GameObject.Find("SL_0"));
			// Reloading from disk shows the delete reached the saved file as well as the list.
			GameManager.LoadSavedLevels();
			Assert.Empty(GameManager.savedLevels.savedLevels);
		});
	}

	[Fact]
	public void OptionsPagesSaveResetAndRestoreTheirPrefsSwitchLanguageDeleteDataAndReplayTheTutorial()
	{
		Fresh.Run(() =>
		{
			PlayerPrefs.SetString("QualityName", "Fantastic");	// a quality level this build does not have
			Play.Home();
			GameManager.UnlockCat("Magoo");
			GameManager.MouseCaught();	// unlocks a random cat
			GameManager.saveData.objHitDict["Kitchen"]["Mug"] = 2;
			Play.Run("click ObjectiveButton", "click CatSelectPanel/BackButton", "click CollectionButton", "click ObjectsButton", "frames 10", "click CollectionPanel/BackButton",
				"click OptionsButton", "drag SensitivitySlider 0.5", "drag FOVSlider 1", "click InvertY", "click OptionsSaveButton",
				"click AVTab", "drag MusicSlider 0.5", "click Fullscreen", "click QualityLeft", "click OptionsSaveButton");
			// The slider and toggle positions are saved as these values, and QualityLeft from the
			// unknown name lands on "Fancy".
			Assert.Equal(new object[] { 1.6f, 110, 1, 5, 0, "Fancy" }, new object[] { PlayerPrefs.GetFloat("Sensitivity", 0f), PlayerPrefs.GetInt("FOV", 0), PlayerPrefs.GetInt("InvertY", 0),
				PlayerPrefs.GetInt("MusicVolume", 0), PlayerPrefs.GetInt("Fullscreen", 0), PlayerPrefs.GetString("QualityName") });
			Assert.Equal(0.5f, Play.On<AudioSource>("Music").volume);
			Play.Run("click OptionsResetButton");
			// Reset on the audio-visual tab restores only that tab's values: music 10, fullscreen
			// on, quality "Purrfect".
			Assert.Equal(new object[] { 10, 1, "Purrfect" }, new object[] { PlayerPrefs.GetInt("MusicVolume", 0), PlayerPrefs.GetInt("Fullscreen", 0), PlayerPrefs.GetString("QualityName") });
			Play.Run("click QualityLeft", "click OptionsSaveButton");
			Assert.Equal("Fancy", PlayerPrefs.GetString("QualityName"));
			// A slider moved and then left without saving is discarded, so reopening still shows
			// 110.
			Assert.Contains("FOVValue: 110", Play.Run("click ControlsTab", "drag FOVSlider 0", "click OptionsBackButton", "click OptionsButton", "print"));
			Assert.Contains("OtherTab/Label: その他", Play.Run("click OtherTab", "click LangRight", "print"));
			// One step right in the language list selects Japanese and relabels the tabs; LangLeft
			// below goes back.
			Assert.Equal("Japanese", PlayerPrefs.GetString("LastLanguage"));
			Play.Run("click LangLeft", "click DeleteDataButton", "click YesButton", "frames 2");
			// Deleting data keeps only the first cat, zeroes object counts and empties the
			// collection grid, and cat select shows Nippy with two locked slots.
			Assert.Equal(new[] { true, false, false }, GameManager.saveData.catsUnlocked);
			Assert.Equal(0, GameManager.saveData.objHitDict["Kitchen"]["Mug"]);
			NewMainMenu menu = Play.Menu;
			Assert.Equal(0, menu.collectionScr.typeGrid.transform.childCount);
			Assert.Equal(new[] { "Nippy", "LockedCat", "LockedCat" }, menu.catSelectScr.buttonGrid.transform.Cast<Transform>().Select(b => b.GetChild(0).GetComponent<UISprite>().spriteName));
			GameManager.MouseCaught();
			GameManager.LaserPointerCaught();
			// The mouse and the laser pointer each unlock one of the remaining cats.
			Assert.Equal(new[] { true, true, true }, GameManager.saveData.catsUnlocked);
			Play.Run("click ReplayTutorialButton", "wait 4");
			Play.KnockTutorial();
			Play.IntoBox();
			string back = Play.Run("click NextButton", "wait 1", "print");
			Assert.Contains("scene: MainMenuNewTest", back);
			// Finishing the replayed tutorial returns to the menu on the options page it was
			// started from.
			Assert.Contains("options: Other", back);
		});
	}

	[Fact]
	public void BindingsAreListedReboundByAKeyButNotByEscapeResetAndShownInTheTutorial()
	{
		Fresh.Run(() =>
		{
			Play.Boot();
			string list = Play.Run("click OptionsButton", "click EditBindingsButton", "print");
			// The list gives each action's label and its key; "Pawse" is not listed.
			Assert.Contains("Move Left/ActionLabel: Move Left\nlabel Key/KeyLabel: A", list);
			Assert.DoesNotContain("Pawse", list);
			Play.Run("click \"Move Right\"", "key K", "click OptionsResetButton");
			// Reset undoes the unsaved K and restores D.
			Assert.Equal("D", ControlManager.currActions.MoveRight.Bindings[0].Name);
			Play.Run("click EditBindingsButton", "click \"Move Left\"", "key J", "click Jump", "key Escape", "click OptionsSaveButton");
			// Escape while Jump waits for a key leaves it on Space, while J for Move Left is
			// saved.
			Assert.Equal("Space", ControlManager.currActions.Jump.Bindings[0].Name);
			ControlManager.SetDefaultControls();
			ControlManager.LoadBindings();
			// Loading after defaults brings back J, which proves the binding was written to the
			// save.
			Assert.Equal("J", ControlManager.currActions.MoveLeft.Bindings[0].Name);
			Play.Run("click OptionsBackButton");
			Play.Tutorial();
			// The tutorial shows the rebound key's sprite.
			Assert.Equal("Keyboard_White_J", Play.On<PlayerUI>("FPSController(Clone)").tutMoveLeft.spriteName);
			Play.Run("key Escape", "click OptionsButton", "click EditBindingsButton", "click Crouch", "key Escape", "key Escape", "click QuitButton", "wait 1");	// Escape resumed the game: Crouch left unbound
			Play.Run("click OptionsButton", "click EditBindingsButton", "click Crouch", "key K");
			// After Crouch is left unbound, the next rebind attempt accepts K.
			Assert.Equal("K", ControlManager.currActions.Crouch.Bindings[0].Name);
		});
	}

	[Fact]
	public void CollectionShowsTheSavesCountersAchievementsObjectsAndPhotos()
	{
		Fresh.Run(() =>
		{
			Play.Boot();
			GameManager.UnlockPhoto(1, "Magoo_1");
			GameManager.saveData.statInts["A_MOUSE_1"] = 1;
			// 3725 seconds is 1 hour, 2 minutes and 5 seconds, shown as 01:02:05.
			GameManager.saveData.statFloats["LitterboxPlaytime"] = 3725f;
			Play.Tutorial();
			// Knocking one tutorial object gives the "Objects toppled: 1" counter and the New mark
			// on Mug.
			Play.KnockTutorial(1);
			string stats = Play.Run("key Escape", "click QuitButton", "wait 1", "click CollectionButton", "print");
			Assert.Contains("Objects toppled: 1 |", stats);
			Assert.Contains("Litterbox play time: 01:02:05 |", stats);
			Assert.Contains("Photos found: 1/12", stats);
			Play.Run("click AchievementsButton");
			Transform achs = GameObject.Find("AchievementGrid").transform;
			// Only achievements that are not secret get a grid entry.
			Assert.Equal(SteamStatsManager.AchievementList.Count(a => !a.isSecret), achs.childCount);
			Assert.Equal("A_MOUSE_1", achs.Find("Mouse Catcher").GetChild(0).GetComponent<UISprite>().spriteName);
			Assert.Equal("LockedAchievement", achs.Find("Mouse Hunter").GetChild(0).GetComponent<UISprite>().spriteName);
			Assert.Equal("AchUnlocksCat", achs.Find("Seeing Red").GetChild(3).GetComponent<UILocalize>().key);
			Assert.Contains("POS_Mug/Multi: x1\nlabel POS_Mug/New: New!", Play.Run("click ObjectsButton", "frames 10", "print"));
			Assert.Equal("Mug", Play.On<UISprite>("POS_Mug").spriteName);
			Assert.Equal("QuestionMark", Play.On<UISprite>("POS_Plate").spriteName);
			Transform types = GameObject.Find("TypeScroll").transform;
			Assert.False(GameObject.Find("ButtonLeft"));
			Play.Run("click ButtonRight");
			// The type list starts with no left button; one step right moves it to -745, and one
			// step left returns it to 0 and hides the button again.
			Assert.Equal(-745f, types.localPosition.x);
			Play.Run("click ButtonLeft");
			Assert.Equal(0f, types.localPosition.x);
			Assert.False(GameObject.Find("ButtonLeft"));
			string photos = Play.Run("click PhotosButton", "frames 15", "hover CP_Magoo_1", "print");
			Assert.Contains("FoundLabel: 1/12 Photos found", photos);
			Assert.Contains("PreviewLabel: Magoo", photos);
			Assert.Equal("Magoo_1", Play.On<UITexture>("PreviewTex").mainTexture.name);
			// A locked photo slot shows the lock texture.
			Assert.Equal("PhotoLock", GameObject.Find("PhotoGrid").transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<UITexture>().mainTexture.name);
			Transform far = GameObject.Find("PhotoGrid").transform.GetChild(4);	// past the panel's right edge
			UICamera.selectedObject = far.gameObject;
			Play.Run("frames 1");
			// Selecting a thumbnail past the edge scrolls the panel until its clip offset equals
			// that thumbnail's x.
			Assert.Equal(far.localPosition.x, Play.On<UIPanel>("ThumbScroll").clipOffset.x);
			// Home offers the Litterbox button only once the tutorial is complete.
			GameManager.saveData.statInts["TutorialComplete"] = 1;
			Play.Run("click CollectionPanel/BackButton");
			Play.Litterbox(2, 5);
			Play.Knock(Play.Standing(n => n == "Candlestick")[0]);	// the last object of the last type
			Assert.Contains("POS_Candlestick/New: New!", Play.Run("key Escape", "click QuitButton", "wait 1", "click LitterboxPanel/BackButton", "click CatSelectPanel/BackButton", "click CollectionButton", "click ObjectsButton", "frames 10", "print"));
		});
	}

	[Fact]
	public void ReadingTheCreditsToTheEndUnlocksTheirAchievementOnce()
	{
		Fresh.Run(() =>
		{
			Play.Boot();
			Play.Run("click CreditsButton", "drag CreditsScrollBar 0.5");
			Assert.Equal(0, GameManager.saveData.statInts["A_CREDITS"]);
			string s = Play.Run("drag CreditsScrollBar 1", "frames 2", "click CreditsPanel/BackButton", "click CreditsButton", "drag CreditsScrollBar 1", "print");
			// Reaching the end twice must show the achievement notification only once.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(s, "Name: Aww, Thanks!"));
			// Reloading from disk shows the unlock was saved.
			GameManager.LoadData();
			Assert.Equal(1, GameManager.saveData.statInts["A_CREDITS"]);
		});
	}

	[Fact]
	public void ASaveLeftInThePersistentFolderIsMovedToTheDataFolder()
	{
		// This run writes purrofile.cds and savedlevels.cds to the new folder; the test then moves
		// them into its Persistent subfolder.
		string dir = Fresh.Run(() =>
		{
			Play.Boot();
			GameManager.UnlockCat("Magoo");
			GameManager.AddNewSavedLevel(1, 99);
		});
		foreach (string f in new[] { "purrofile.cds", "savedlevels.cds" }) File.Move(Path.Combine(dir, f), Path.Combine(dir, "Persistent", f));
		// A boot in the same folder moves the files back; the next boot finds the unlocked cat and
		// the saved level.
		Fresh.Run(() => Play.Boot(), dir);
		Fresh.Run(() =>
		{
			Play.Boot();
			Assert.True(GameManager.saveData.catsUnlocked[1]);
			Assert.Single(GameManager.savedLevels.savedLevels);
		}, dir);
		// This check runs outside Fresh.Run, so it can use dir directly.
		Assert.Empty(Directory.GetFiles(Path.Combine(dir, "Persistent"), "*.cds"));
	}

	[Fact]
	public void EscapeUnchoosesACatThenLeavesCatSelectAndStepsBackThroughTheOptions()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			// Clicking the same cat twice unchooses it, so no Go button shows.
			Play.Run("click ObjectiveButton", "click 0", "click 0");
			Assert.False(GameObject.Find("GoButton"));
			// With a cat chosen, Escape unchooses it and stays in cat select; the next Escape
			// leaves for MAIN.
			Assert.Contains("menu: CATSELECT", Play.Run("click 0", "key Escape", "print"));
			Assert.False(GameObject.Find("GoButton"));
			Assert.Contains("menu: MAIN", Play.Run("key Escape", "wait 0.5", "print"));
			Assert.True(GameObject.Find("Main Camera").transform.position == GameObject.Find("StartView").transform.position);
			// Escape in the bindings list steps back to the controls page, then to MAIN.
			Assert.Contains("options: MainControls", Play.Run("click OptionsButton", "click EditBindingsButton", "key Escape", "print"));
			Assert.Contains("menu: MAIN", Play.Run("key Escape", "print"));
		});
	}

	[Fact]
	public void AfterControllerInputARebindReplacesTheControllerBindingAndKeepsTheKeyFirst()
	{
		Fresh.Run(() =>
		{
			Play.Boot();
			// The D-pad press counts as controller input, so the rebind to Action4 replaces the
			// controller binding and leaves Space first.
			Play.Run("click OptionsButton", "click EditBindingsButton", "pad DPadDown 1", "frames 1", "pad DPadDown 0", "click Jump", "pad Action4 1", "frames 2", "pad Action4 0", "frames 1");
			Assert.Equal(new[] { "Space", "Y" }, ControlManager.currActions.Jump.Bindings.Select(b => b.Name));
		});
	}
}
