/*
 * Drives the booted game through command lines and checks the player's movement, paws, mouth,
 * meows, collectibles, roulette box, bonus spots and tutorial against the game's own objects and
 * saved statistics. Each test body runs inside Fresh.Run, starts through Play.Boot or Play.Home,
 * enters a level with Play.Tutorial or Play.Objective, and only then sends keys, clicks and
 * physics events. The helpers at the top read the first player found, a saved stat, the number of
 * unlocked cats, and the four modifiers in the order jump, move, swat power, swat speed, with any
 * extra values appended to that array.
 */
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	static RigidbodyFPS Player => (RigidbodyFPS)Object.FindObjectsOfType(typeof(RigidbodyFPS))[0];
	static int Stat(string name) => GameManager.saveData.statInts[name];
	static int CatsUnlocked => GameManager.saveData.catsUnlocked.Count(c => c);
	/// <summary>
	/// Extra values go after the four modifiers, so Mods(a, b) compares six numbers at once, as in
	/// the max-stats test.
	/// </summary>
	static int[] Mods(params int[] more) => new[] { LevelManager.modJump, LevelManager.modMove, LevelManager.modSPower, LevelManager.modSSpeed }.Concat(more).ToArray();

	// Just in front of the player's eyes, where the physics engine brings what the mouth takes.
	static Vector3 InFront => Player.FPSCamera.transform.position + 0.6f * Player.FPSCamera.transform.forward;

	[Fact]
	public void KeysAndMouseMoveTheGroundedPlayerWhereItFaces()
	{
		// PlayerPrefs are set before Play.Boot, so the sensitivity and inverted look are in place
		// when the game reads its settings.
		Fresh.Run(() =>
		{
			PlayerPrefs.SetFloat("Sensitivity", 2f);
			PlayerPrefs.SetInt("InvertY", 1);
			Play.Boot();
			// Space is pressed after the four-second intro but before any ground trigger, while
			// the player is still dropping in.
			Play.Run("click TutorialButton", "wait 4", "key Space");
			RigidbodyFPS p = Player;
			Transform cam = p.FPSCamera.transform, pawCam = cam.GetChild(0);
			Assert.Equal(States.JUMPING, p.currState);	// still falling in: no jump
			Assert.True(p.thisRB.velocity.y < 0);
			// GroundCheck staying on the floor is what lets the state leave JUMPING; W is then
			// held for 20 frames to reach walking speed.
			Play.Run("trigger GroundCheck Floor stay", "key W down", "frames 20");
			Assert.Equal(States.WALKING, p.currState);
			Assert.InRange(p.thisRB.velocity.z, 4f, 5f);
			Assert.Equal(0f, p.thisRB.velocity.x, 3);
			Assert.NotEqual(0f, pawCam.localPosition.y);	// the head bobs
			// With sensitivity 2, "look 10 10" turns the body by 10 × 2 = 20 degrees of yaw and,
			// with InvertY on, pitches the camera by 20 degrees down.
			Play.Run("key W up", "look 10 10", "frames 30");
			Assert.Equal(States.STANDING, p.currState);
			Assert.Equal(0f, pawCam.localPosition.y, 3);	// back at its rest height
			Assert.InRange(p.thisRB.velocity.z, -0.1f, 0.1f);	// stopped
			Assert.Equal(20f, p.transform.eulerAngles.y, 1);	// sensitivity 2
			Assert.Equal(20f, cam.localEulerAngles.x, 1);	// mouse up looks down, inverted
			Play.Run("key W down", "frames 3");
			Assert.True(p.thisRB.velocity.x > 1f);	// forward is turned with the body
			// C is held for 20 frames so the camera has time to settle at its crouched local
			// height of -0.2.
			Play.Run("key W up", "frames 2", "key C down", "frames 20");
			Assert.Equal(States.CROUCHING, p.currState);
			Assert.Equal(-0.2f, cam.localPosition.y, 3);
			Play.Run("key C up", "frames 2", "key Space");
			Assert.Equal(States.JUMPING, p.currState);
			Assert.True(p.thisRB.velocity.y > 10f);
		});
	}

	[Fact]
	public void AJumpRightAfterLeavingTheGroundStillWorksAndCrouchCanToggle()
	{
		Fresh.Run(() =>
		{
			// With CrouchToggle on, each single C press flips between crouching and standing
			// instead of needing a held key.
			PlayerPrefs.SetInt("CrouchToggle", 1);
			Play.Boot();
			Play.Tutorial();
			RigidbodyFPS p = Player;
			Play.Run("key C", "frames 5");
			Assert.Equal(States.CROUCHING, p.currState);
			Play.Run("key C", "frames 5");
			Assert.Equal(States.STANDING, p.currState);
			// Leaving the floor and pressing Space at once still jumps: the test expects more than
			// 10 upward.
			Play.Run("trigger GroundCheck Floor exit", "key Space");
			Assert.True(p.thisRB.velocity.y > 10f);
			// After a second in the air since leaving the floor, Space no longer jumps and the
			// body keeps falling.
			Play.Run("trigger GroundCheck Floor stay", "trigger GroundCheck Floor exit", "wait 1", "key Space");
			Assert.True(p.thisRB.velocity.y < 0f);
		});
	}

	[Fact]
	public void PawsSwatMouthMeowsAndCarriesThenDrops()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			Play.Objective(17);
			// The living room trigger has to register the player before F, which meows here
			// because nothing is in front to take.
			Play.Run("trigger \"Rooms/Living Room/Trigger\" FPSController(Clone) stay", "key F");
			Assert.Equal(1, Stat("TotalMeows"));
			SwatPaw paw = Play.On<SwatPaw>("Paw");
			Rigidbody mug = Play.On<Rigidbody>("Mug(Clone)");
			// The mug is put at InFront so the paw swat that follows reaches it.
			Play.Run(Play.Place("Mug(Clone)", InFront), "mouse 0");
			Assert.True(paw.GetComponent<Renderer>().enabled && paw.pawsSwatted);
			// The paw's trigger touching the mug is what makes it non-kinematic and sends it off
			// at more than 1 unit per second.
			Play.Run("trigger Paw Mug(Clone)");
			Assert.False(mug.isKinematic);
			Assert.True(mug.velocity.magnitude > 1f);
			// After 30 frames the mug is placed in front again and left 20 frames to settle before
			// F takes it.
			Play.Run("frames 30", Play.Place("Mug(Clone)", InFront), "frames 20", "key F");
			MeowthButton mouth = Play.On<MeowthButton>("Main Camera");
			Assert.True(mouth.holdingObj);
			Assert.Equal("Keyboard_White_F", mouth.UISpr.spriteName);
			Assert.Contains("label MainHUD/MeowthLabel: Drop", Play.Run("print"));
			// The carry achievement is still 0 on pickup; 60 seconds of carrying brings the
			// "Mine!" notice and sets it to 1.
			Assert.Equal(0, Stat("A_CARRY_1_MINUTE"));
			Assert.Contains("Mine!", Play.Run("wait 60", "print"));
			Assert.Equal(1, Stat("A_CARRY_1_MINUTE"));
			Play.Run("look 0 -30", "frames 20", "key F");	// dropped, looking down at the couch
			Assert.False(mouth.holdingObj);
			Assert.Equal(1, Stat("TotalMeows"));
			// The wait of one second lets the previous F end, so this press counts as a meow and
			// raises TotalMeows from 1 to 2.
			Play.Run("wait 1", "key F");	// a meow, not the drop again
			Assert.Equal(2, Stat("TotalMeows"));
			Play.Run("look 0 30", "frames 20", "look 0 -30", "frames 20", "key F");	// aimed at the mug, then at the couch
			Assert.False(mouth.holdingObj);
			Play.Run("look 0 30", "frames 20");	// the mug in view again, then a book before it
			Vector3 nearer = InFront - 0.2f * Player.FPSCamera.transform.forward;
			// Mass 9 makes this book too heavy, so the following F takes nothing even though the
			// book is nearest.
			Play.On<Rigidbody>("Book(Clone)").mass = 9;
			Play.Run(Play.Place("Book(Clone)", nearer), "key F");
			Assert.False(mouth.holdingObj);	// a heavy book
			Play.Run(Play.Place("Book(Clone)", Vector3.up * 8), "frames 20", Play.Place("Book(Clone)#2", nearer), "key F");
			Assert.True(mouth.holdingObj && !mug.GetComponent<SpringJoint>());	// a light book, not the mug behind it
			// F drops the light book, which is then moved away; the plate is placed in front,
			// taken, broken on the floor, and the last F finds nothing held.
			Play.Run("key F", Play.Place("Book(Clone)#2", Vector3.up * 7), Play.Place("Plate(Clone)", nearer), "frames 20", "key F", "collide Plate(Clone) Floor", "key F");
			Assert.False(mouth.holdingObj);	// the carried plate broke: the button drops nothing more
		});
	}

	[Fact]
	public void MeowAchievementsComeAt100And500WhileNoMeowPlays()
	{
		Fresh.Run(() =>
		{
			Play.Boot();
			Play.Tutorial();
			// Starting at 98: two quick presses give 99, because the second comes while the first
			// meow still plays; the next press a second later gives 100.
			GameManager.saveData.statInts["TotalMeows"] = 98;
			Play.Run("key F", "key F");
			Assert.Equal(99, Stat("TotalMeows"));	// the first meow still plays
			Assert.Contains("Big Meowth", Play.Run("wait 1", "key F", "print"));
			// The 100-meow achievement also unlocks a cat, bringing the count to 2; at 500 the
			// count stays 2.
			Assert.Equal(new[] { 1, 2 }, new[] { Stat("A_MEOW_100"), CatsUnlocked });
			GameManager.saveData.statInts["TotalMeows"] = 499;
			Assert.Contains("Bigger Meowth", Play.Run("wait 1", "key F", "print"));
			Assert.Equal(new[] { 1, 2 }, new[] { Stat("A_MEOW_500"), CatsUnlocked });
		});
	}

	[Fact]
	public void CollectiblesChangeModifiersTimeAndTheBuildingsAhead()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			// Seed 18 fixes the progression and the collectible spots the following asserts rely
			// on.
			Play.Objective(18);
			// the bed's bonus spot drew its upgrade
			Assert.Contains("Upgrade: [53a6f0]Jump[-] +1", Play.Run("trigger Collectibles/JumpUp(Clone) FPSController(Clone)", "print"));
			// Only the jump modifier moved, from 0 to 1.
			Assert.Equal(new[] { 1, 0, 0, 0 }, Mods());
			Assert.Contains("Supermarkat unlocked!", Play.Run("trigger Supermarket(Clone) FPSController(Clone)", "print"));
			// Touching the building collectible puts the Supermarket second in the progression.
			Assert.Equal("Supermarket", LevelManager.currProg[1].buildingName);
			Play.Run("collide Plate(Clone)#1 Floor", "collide Plate(Clone)#2 Floor", "collide Plate(Clone)#3 Floor");	// the second objective: a treasure box
			// Two swats 30 frames apart leave the box at one hitpoint, so the single swat passed
			// to BreaksApartUnderAParent breaks it.
			for (int i = 0; i < 2; i++) Play.Run("mouse 0", "trigger Paw TreasureBox(Clone)", "frames 30");
			Assert.Equal(1, Play.On<NewTreasureBox>("TreasureBox(Clone)").hitpoints);
			Play.BreaksApartUnderAParent(GameObject.Find("TreasureBox(Clone)").transform, () => Play.Run("mouse 0", "trigger Paw TreasureBox(Clone)", "frames 2"));
			Assert.Null(GameObject.Find("TreasureBox(Clone)"));
			// The slow motion collectible dropped by the box is inactive at first and needs the
			// 1.1 seconds below before it can be taken.
			Assert.False(Play.On<Collectible>("Collectibles/SlowMo(Clone)").isActive);
			Play.Run("wait 1.1");
			Camera cam = Player.FPSCamera;
			Assert.Contains("Slow motion!", Play.Run("trigger SlowMo(Clone) FPSController(Clone)", "print"));
			Assert.Equal(new[] { 0.5f, 80f }, new[] { Time.timeScale, cam.fieldOfView });
			Assert.True(Play.On<UITexture>("ColorOverlay").enabled);
			// Slow motion still holds after 19.5 seconds; one more second ends it, restoring time
			// scale 1 and field of view 60.
			Play.Run("wait 19.5");
			Assert.Equal(0.5f, Time.timeScale);
			Play.Run("wait 1");
			Assert.Equal(new[] { 1f, 60f }, new[] { Time.timeScale, cam.fieldOfView });
			Assert.False(Play.On<UITexture>("ColorOverlay").enabled);
			// One short of the target, so a single mug knocked down reaches the goal.
			LevelManager.currGameMode.currNum = LevelManager.currGameMode.targetNum - 1;
			Play.Run("collide Mug(Clone) Floor", "wait 1.5");	// the goal: a roulette box of three upgrades, on its second
			// While the box turns, three upgrades are left in the pools; taking one raises this to
			// 5, since the two not shown go back.
			Assert.Equal(3, LevelManager.upgradePoolCommon.Count + LevelManager.upgradePoolRare.Count);
			Vector2 shown = Play.On<Collectible>("RouletteBox(Clone)/EmptyCollectible(Clone)").atlasPos;
			Play.Run("mouse 0", "trigger Paw RouletteBox(Clone)");
			Collectible up = Object.FindObjectsOfType(typeof(Collectible)).Cast<Collectible>().Single();
			Assert.Equal(shown, up.atlasPos);
			Assert.Equal(5, LevelManager.upgradePoolCommon.Count + LevelManager.upgradePoolRare.Count);
			Assert.Contains("Upgrade: [f55454]Swat[-] +1", Play.Run("trigger QuickPaws(Clone) FPSController(Clone)", "print"));
			Assert.Equal(new[] { 1, 0, 0, 1 }, Mods());
		});
	}

	// A collectible spawned by the game's own spawner, then touched by the player.
	static void Touch(string collectible)
	{
		// The collectible goes through RoomManager.SpawnCollectible at the origin, and the touch
		// waits one frame for it to exist.
		LevelManager.roomManager.SpawnCollectible(Vector3.zero, (GameObject)Resources.Load("Prefabs/Collectibles/" + collectible), 0, false);
		Play.Run("frames 1", "trigger " + collectible + "(Clone) FPSController(Clone)");
	}

	[Fact]
	public void MaxedStatsUnlockACatOnceAndUpgradesDuringAPowerUpOutlastIt()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			Play.Objective(17);	// a long timer
			// Move and both swat modifiers start at 18; SuperSpeed lifts move to 19 and nothing
			// past it, while swat speed stays at 16, so A_MAX_STATS stays 0.
			LevelManager.modJump = LevelManager.modMove = LevelManager.modSPower = 18;
			LevelManager.modSSpeed = 16;
			Touch("SuperSpeed");
			Assert.Equal(new[] { 18, 19, 18, 16, 0, 1 }, Mods(Stat("A_MAX_STATS"), CatsUnlocked));	// capped at 19
			// With swat speed at 18, AllPaws brings all four to 19, which sets A_MAX_STATS and
			// unlocks a second cat; a second AllPaws leaves the count at 2.
			LevelManager.modSSpeed = 18;
			Touch("AllPaws");
			Assert.Equal(new[] { 19, 19, 19, 19, 1, 2 }, Mods(Stat("A_MAX_STATS"), CatsUnlocked));
			Touch("AllPaws");
			Assert.Equal(2, CatsUnlocked);
			// From reset modifiers, Catnip raises all four to 19 for its duration; SpeedUp taken
			// meanwhile still adds one move point after the 15-second wait.
			LevelManager.ResetMods();
			Touch("Catnip");
			Touch("SpeedUp");
			Assert.Equal(new[] { 19, 19, 19, 19 }, Mods());
			Play.Run("wait 15");
			Assert.Equal(new[] { 0, 1, 0, 0 }, Mods());	// the upgrade taken during the power-up stays
		});
	}

	[Fact]
	public void RouletteBoxTakesWhatIsLeftOfTheUpgradePools()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			Play.Objective(1);
			// Leaving one common and three rare upgrades: the new box draws three, leaving 1, and
			// the two not shown return, making 3.
			LevelManager.upgradePoolCommon.RemoveRange(1, 3);	// one common and three rare left
			Object.Instantiate(Resources.Load("Prefabs/Level/RouletteBox"));
			Assert.Equal(1, LevelManager.upgradePoolCommon.Count + LevelManager.upgradePoolRare.Count);
			Play.Run("wait 2.5");	// on its third
			Vector2 shown = Play.On<Collectible>("RouletteBox(Clone)/EmptyCollectible(Clone)").atlasPos;
			Play.Run("mouse 0", "trigger Paw RouletteBox(Clone)");
			Assert.Equal(shown, Object.FindObjectsOfType(typeof(Collectible)).Cast<Collectible>().Single().atlasPos);
			Assert.Equal(3, LevelManager.upgradePoolCommon.Count + LevelManager.upgradePoolRare.Count);
			// With both pools empty, the box finds nothing to offer and is gone a frame later.
			LevelManager.upgradePoolCommon.Clear();
			LevelManager.upgradePoolRare.Clear();
			Object.Instantiate(Resources.Load("Prefabs/Level/RouletteBox"));
			Play.Run("frames 1");
			Assert.Null(GameObject.Find("RouletteBox(Clone)"));	// nothing to offer
		});
	}

	[Fact]
	public void BonusSpotsSpawnByTheirChance()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			Play.Objective(1);
			Assert.Empty(Object.FindObjectsOfType(typeof(Collectible)));
			// Two spots, one with chance 0 and one with chance 1, so exactly one power-up should
			// appear.
			foreach (float chance in new[] { 0f, 1f })
			{
				SpawnBonusUpgrade spot = new GameObject("Spot").AddComponent<SpawnBonusUpgrade>();
				spot.collectibleType = BonusCollType.POWERUP;
				spot.chance = chance;
			}
			Play.Run("frames 3");
			Assert.Equal(CollTypes.POWERUP, Object.FindObjectsOfType(typeof(Collectible)).Cast<Collectible>().Single().collType);
		});
	}

	[Fact]
	public void KnockingEveryTutorialTargetTicksItsListAndCompletesTheTutorial()
	{
		Fresh.Run(() =>
		{
			Play.Boot();
			Play.Tutorial();
			// Keys are ordered before comparing, so the check does not depend on dictionary order.
			Assert.Equal(new[] { "Mug", "RubberDuck", "YarnBall" }, LevelManager.currGameMode.targetObjDict.Keys.OrderBy(k => k));
			Play.Run("wait 5", "key W down", "frames 1");
			// TutMoveUp shows the W binding, and its first child is active only while W is held.
			UISprite up = Play.On<UISprite>("TutMoveUp");
			Assert.Equal("Keyboard_White_W", up.spriteName);
			Assert.True(up.transform.GetChild(0).gameObject.activeSelf);
			string s = Play.Run("key W up", "frames 1", "print");
			Assert.False(up.transform.GetChild(0).gameObject.activeSelf);
			Assert.Contains("score: 0/3", s);
			Assert.Contains("label Mug/Multi: x1", s);
			// KnockTutorial(1) swats the mug and knocks it down, which marks the mug's label OK.
			Assert.Contains("label Mug/Multi: OK!", Play.KnockTutorial(1));
			s = Play.Run("collide Mug Floor", "print");	// counted once
			Assert.Contains("score: 1/3", s);
			Assert.Contains("label RubberDuck/Multi: x1", s);
			Assert.Contains("label RubberDuck/Multi: OK!", Play.Run("collide RubberDuck Floor", "print"));
			s = Play.Run("collide YarnBall Floor", "print");
			Assert.Contains("goal: 3/3", s);
			Assert.Contains("timer: Complete!", s);
			Assert.Contains("Indicator(Clone): Jump in the box!", s);
			string end = Play.IntoBox();
			Assert.Contains("label EndGame/EndGameLabel: Training complete!", end);
			Assert.Contains("Cat Training Complete!", end);
			Assert.Equal(new[] { 1, 1 }, new[] { Stat("TutorialComplete"), Stat("A_TUTORIAL_COMPLETE") });
			// After the completed tutorial the menu loses its tutorial button and offers only
			// Objective and Litterbox.
			string menu = Play.Run("click NextButton", "wait 4", "key Escape", "click QuitButton", "frames 2", "print");
			Assert.Contains("label ObjectiveButton/Label: Objective", menu);
			Assert.Contains("label LitterboxButton/Label: Litterbox", menu);
			Assert.DoesNotContain("TutorialButton", menu);
		});
	}

	[Fact]
	public void TutorialInputSpritesShowTheCurrentBindingsOfTheDeviceInUse()
	{
		Fresh.Run(() =>
		{
			Play.Boot();
			// MoveForward is rebound to UpArrow and DPadUp before the tutorial loads, so its
			// sprites come from these bindings.
			ControlManager.currActions.MoveForward.ClearBindings();
			ControlManager.currActions.MoveForward.AddDefaultBinding(Key.UpArrow);
			ControlManager.currActions.MoveForward.AddDefaultBinding(InputControlType.DPadUp);
			Play.Tutorial();
			Play.Run("wait 6", "key UpArrow");
			UISprite up = Play.On<UISprite>("TutMoveUp"), jump = Play.On<UISprite>("TutJump");
			Assert.Equal(new[] { "Keyboard_White_Up Arrow", "Keyboard_White_Space" }, new[] { up.spriteName, jump.spriteName });
			// Pad input switches the sprites to the pad's names, for both move and jump.
			Play.Run("pad DPadUp 1", "frames 1");
			Assert.True(up.transform.GetChild(0).gameObject.activeSelf);
			Assert.Equal(new[] { "360_DPad Up", "360_A" }, new[] { up.spriteName, jump.spriteName });
		});
	}
}
