/*
 * Drives generated levels end to end and checks the building layout, scoring in each game mode,
 * the transition box and what a finished run saves. Each test body runs inside Fresh.Run, so every
 * game start has its own static state and data folder. A test first sets up through Play: Home,
 * then Objective or Litterbox. It then reads the game's state as the text that Play.Run returns,
 * matching lines such as "score:", "state:" and "timer:", and checks them against LevelManager,
 * GameMode and the loaded resources. Some tests edit a loaded resource before generating, and that
 * edit lasts only for the one Fresh.Run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// Read anew on each use, so it follows whatever mode LevelManager holds after each generation.
	/// </summary>
	static GameMode Mode => LevelManager.currGameMode;

	[Fact]
	public void AnObjectiveBuildingIsGeneratedFromItsSeedAndTheIntroHandsOverToThePlayer()
	{
		// The lambda captures no local, as Fresh.Run requires, and works only through the game's
		// statics.
		Fresh.Run(() =>
		{
			Play.Home();
			// With false the level stays in its intro: the first print reports "MAIN (intro)" and
			// no player exists until the wait below.
			Play.Objective(7, false);
			string intro = Play.Run("print"), layout = Play.Run("print layout");
			Assert.Contains("state: MAIN (intro)", intro);
			Assert.Contains("music: playing, volume 1\n", intro);
			MotiveTextList t = LevelManager.roomManager.introMotives;
			// Every motive is paired with every directive to give one candidate label line, so 2
			// motives and 3 directives give 6 candidates; Contains with intro.Contains passes when
			// at least one of them appears in the intro text.
			Assert.Contains(t.motives.SelectMany(m => t.directives.Select(d => "MotivationLabel: " + Localization.Get(m) + " | " + Localization.Get(d) + "\n")), intro.Contains);
			Assert.Contains("building: Apartment", layout);
			// The layout records seed and mode, so an equal layout string further down means an
			// equal generation.
			Assert.Contains("seed 7, mode 2", layout);
			Building b = (Building)Resources.Load("Buildings/Apartment");
			Transform rooms = GameObject.Find("Rooms").transform;
			// InRange is inclusive at both ends, so any count from minRooms through maxRooms
			// passes.
			Assert.InRange(rooms.childCount, b.minRooms, b.maxRooms);
			foreach (Transform room in rooms)
			{
				Assert.NotNull(room.Find("Trigger").GetComponent<EnterRoom>());
				Assert.NotEqual(0, room.Find("Furniture Objects").childCount);
				Assert.NotEqual(0, room.Find("Physics Objects").childCount);
			}
			Assert.NotEqual(0, GameObject.Find("Walls").transform.childCount);
			Assert.Matches("doors: [1-9]", layout);
			Assert.Contains("spawn: ", layout);
			Assert.Contains("transition box: ", layout);
			Assert.InRange(Mode.targetNum, 20, 700);
			// No player exists yet during the intro; it appears only after the wait below.
			Assert.Null(GameObject.Find("FPSController(Clone)"));

			// Four seconds covers the intro: afterwards the state is plain MAIN, the player
			// exists, the motive label is gone and the pre-game label states the target.
			string game = Play.Run("wait 4", "print");
			Assert.Contains("state: MAIN\n", game);
			Assert.NotNull(GameObject.Find("FPSController(Clone)"));
			Assert.Null(GameObject.Find("MotivationLabel"));
			Assert.Contains("score: 0/" + Mode.targetNum, game);
			Assert.Contains("label PreGame/PreGameLabel: Knock over " + Mode.targetNum + " objects!", game);

			// the same seed again, from the menu, gives the same building, and so does a gap that the inspector leaves in a surface's object list
			Play.Run("key Escape", "click QuitButton", "frames 2");
			// A null goes to the head of the coffee table's allowed objects, and an entry is
			// prepended to each of its three parallel arrays (chance 100, at most 9, not
			// rotatable), so all four stay index-aligned; the layout below must still equal the
			// first one.
			AllowedPhysObjs table = (AllowedPhysObjs)((GameObject)Resources.Load("Prefabs/Furniture/CoffeeTable")).GetComponentInChildren(typeof(AllowedPhysObjs));
			table.allowedObjs.Insert(0, null);
			(table.objChances, table.maxNumObjs, table.rotatable) = (table.objChances.Prepend(100).ToArray(), table.maxNumObjs.Prepend(9).ToArray(), table.rotatable.Prepend(false).ToArray());
			Play.Objective(7, false);
			Assert.Equal(layout, Play.Run("print layout"));
		});
	}

	[Fact]
	public void ObjectsCountOnceOnTheFloorUpToTheBonusAndTheGoal()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			// Without the false argument the objects are knocked at once, with no wait for the
			// intro.
			Play.Objective(7);
			string goal = "/" + Mode.targetNum, sec = Mode.secTarget;
			// The high-value object and the secondary target must differ, or the two counts below
			// would mix.
			Assert.NotEqual(sec, Mode.highValObj);
			PhysObj hv = Play.Standing(n => n == Mode.highValObj)[0];
			// A hit against a counter is not a fall to the floor, so the score stays 0.
			Play.Run("collide " + hv.name + " KitchenCounter(Clone)");
			Assert.Equal(0, Mode.currNum);
			string s = Play.Knock(hv);
			Assert.Contains("score: " + Mode.valMultiplier + goal, s);
			Assert.Contains("label PhysObjSprite(Clone)/Points: " + Mode.valMultiplier + "\n", s);
			// A second knock of the same object must leave currNum at valMultiplier, because each
			// object counts once.
			Play.Knock(hv);
			Assert.Equal(Mode.valMultiplier, Mode.currNum);

			// With 3 secondary objects, the first two raise the score by valMultiplier plus their
			// numValue sum and show "Multi: x2"; the third shows "Done!" and spawns the treasure
			// box.
			PhysObj[] secs = Play.Standing(n => n == sec).Take(Mode.secTargetNum).ToArray();
			s = Play.Knock(secs.SkipLast(1).ToArray());
			Assert.Contains("score: " + (Mode.valMultiplier + secs.SkipLast(1).Sum(o => o.numValue)) + goal, s);
			Assert.Contains("SecObjLabel: x1", s);
			Assert.Contains("PhysObjSprite(Clone)/Multi: x" + (secs.Length - 1), s);
			Assert.Null(GameObject.Find("TreasureBox(Clone)"));
			Assert.Contains("SecObjLabel: Done!", Play.Knock(secs[^1]));
			Assert.NotNull(GameObject.Find("TreasureBox(Clone)"));

			// a plate under a parent away from the origin breaks into pieces that fly apart from where it broke
			PhysObj plate = Play.Standing(n => n == "Plate")[0];
			Play.BreaksApartUnderAParent(plate.transform, () => Play.Knock(plate));

			// The box cover is present while the goal is unmet and is gone once the level reaches
			// INTERMISSION.
			Assert.NotNull(GameObject.Find("TransitionBox(Clone)/BoxCover"));
			s = Play.KnockAll();
			Assert.Contains("state: INTERMISSION", s);
			// After every object has fallen the score reads exactly targetNum over targetNum.
			Assert.Contains("score: " + Mode.targetNum + goal, s);
			Assert.Contains("timer: Complete!", s);
			Assert.Matches("BonusTimeLabel\\(Clone\\): Bonus \\+[1-9]", s);
			Assert.Contains("Indicator(Clone): Get in the box!", s);
			Assert.Null(GameObject.Find("TransitionBox(Clone)/BoxCover"));
			Assert.NotNull(GameObject.Find("RouletteBox(Clone)"));
		});
	}

	[Fact]
	public void LitterboxCountsEveryObjectWithItsBoxOpenAndNoClockAndItsBoxEndsWithTheScoreSaved()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			// The first argument is the building type as an int, as the building test below passes
			// it.
			Play.Litterbox(0, 5);
			PhysObj[] all = Play.Standing();
			// Litterbox runs as mode 0, and its target is every standing object.
			Assert.Equal((0, all.Length), (Mode.mode, Mode.targetNum));
			Assert.Null(GameObject.Find("TransitionBox(Clone)/BoxCover"));
			string s = Play.Knock(all.Skip(1).ToArray());
			// The score shows no "/goal" part, only the count followed by a newline.
			Assert.Contains("score: " + (all.Length - 1) + "\n", s);
			Assert.Contains("timer: Litterbox", Play.Run("wait 2", "print"));
			// The last object shows "Done!" with the total, yet the state stays MAIN instead of
			// moving to INTERMISSION.
			s = Play.Knock(all[0]);
			Assert.Contains("score: Done! (" + all.Length + ")", s);
			Assert.Contains("Indicator(Clone): Next house!", s);
			Assert.Contains("state: MAIN\n", s);
			Assert.Contains("TallyLabel: [f6f06d]Score: " + all.Length + "[-]", Play.IntoBox());
			Assert.Equal(all.Length, GameManager.saveData.statInts["HighestLitterbox"]);
			Assert.True(GameManager.saveData.statFloats["LitterboxPlaytime"] > 0f);
			Assert.Contains("menu: LITTERBOXOPTIONS", Play.Run("click NextButton", "frames 2", "print"));

			// a box that fits nowhere in its room stands in the middle of the spawn room: the level starts and ends in it
			((GameObject)Resources.Load("Prefabs/Level/TransitionBox")).transform.Find("RoomSpace").GetComponent<BoxCollider>().size = new Vector3(99f, 99f, 1f);
			Assert.Contains("state: MAIN\n", Play.Run("click StartButton", "wait 4", "print"));
			Vector3 box = GameObject.Find("TransitionBox(Clone)").transform.position;
			Assert.Contains(LevelManager.roomTransforms, r => r.Find("Trigger").position.x == box.x && r.Find("Trigger").position.z == box.z);
			Assert.Contains("TallyLabel: [f6f06d]Score: 0[-]", Play.IntoBox());
		});
	}

	[Fact]
	public void ScoreAttackAddsTheComboMultiplierWhenTheComboEnds()
	{
		Fresh.Run(() =>
		{
			((Building)Resources.Load("Buildings/Apartment")).forceMode = 1;
			Play.Home();
			Play.Objective(7, false);
			PhysObj[] objs = Play.Standing(n => n != Mode.highValObj).Take(9).ToArray();
			// The target is one more than twice the nine objects' points: with points 50 the
			// target is 101, the combo adds 100 and the state stays MAIN until the high-value
			// object pushes the score past it.
			int points = objs.Sum(o => o.basePointValue), target = 2 * points + 1;
			Mode.SetGameMode(1, target);	// the generator sets no clock nor target for this mode
			Mode.gameTimer = 120;
			Play.Run("wait 4");
			string goal = "/" + target.ToString("n0"), s = Play.Knock(objs.Take(8).ToArray());
			// While the combo runs the score stays 0 and no combo label shows; the ninth knock
			// shows "COMBO! x2", and after a second's wait the doubled sum is added.
			Assert.Contains("score: 0" + goal, s);
			Assert.DoesNotContain("COMBO", s);
			Assert.Contains("ComboLabel: COMBO! x2", Play.Knock(objs[8]));
			s = Play.Run("wait 1", "print");
			Assert.Contains("score: " + (2 * points).ToString("n0") + goal, s);
			Assert.Contains("state: MAIN", s);
			PhysObj hv = Play.Standing(n => n == Mode.highValObj)[0];
			Assert.Contains("Points: " + 3 * hv.basePointValue, Play.Knock(hv));
			s = Play.Run("wait 1", "print");
			// The high-value object's 3 times its base value is added after the next wait, which
			// takes the score past the target, so the timer reads Complete.
			Assert.Contains("score: " + (2 * points + 3 * hv.basePointValue).ToString("n0") + goal, s);
			Assert.Contains("timer: Complete!", s);
		});
	}

	// The count label of a shopping list item.
	static string Shop(string item) => LevelManager.roomManager.playerUI.shopListGrid.transform.Cast<Transform>()
		.First(t => t.GetChild(0).GetComponent<UISprite>().spriteName == item).GetChild(1).GetComponent<UILabel>().text;

	[Fact]
	public void MoneyAddsDollarsAndTheShoppingListTicksOffItsItemsUpToTheGoal()
	{
		Fresh.Run(() =>
		{
			((Building)Resources.Load("Buildings/Apartment")).forceMode = 3;
			Play.Home();
			Play.Objective(7);
			// In dollar mode the goal reads " | /$" followed by the target with group separators.
			string goal = " | /$" + Mode.targetNum.ToString("n0");
			PhysObj o = Play.Standing(n => n != Mode.highValObj)[0], hv = Play.Standing(n => n == Mode.highValObj)[0];
			string s = Play.Knock(o);
			Assert.Contains("score: $" + o.dollarValue.ToString("n0") + goal, s);
			Assert.Contains("Points: $" + o.dollarValue.ToString("n0"), s);
			s = Play.Knock(hv);
			// The high-value object adds valMultiplier dollars, not its own dollarValue.
			Assert.Contains("score: $" + (o.dollarValue + Mode.valMultiplier).ToString("n0") + goal, s);
			Assert.Contains("Points: $" + Mode.valMultiplier.ToString("n0"), s);
			Assert.Contains("timer: Complete!", Play.KnockAll());
		});
		// The second run starts from unedited resources, so forceMode 4 does not inherit the 3 set
		// above.
		Fresh.Run(() =>
		{
			((Building)Resources.Load("Buildings/Apartment")).forceMode = 4;
			Play.Home();
			Play.Objective(7);
			string s = Play.Run("print");
			Assert.Contains("PreGameLabel: Shopping list:", s);
			string item = Mode.targetObjDict.Keys.First();
			// With n = 3 the label reads x3, knocking two leaves x1 and the last one shows OK!;
			// the state stays MAIN while other items remain.
			int n = Mode.targetObjDict[item];
			Assert.Equal("x" + n, Shop(item));
			Play.Knock(Play.Standing(k => k == item).Take(n - 1).ToArray());
			Assert.Equal("x1", Shop(item));
			Play.Knock(Play.Standing(k => k == item).Take(1).ToArray());
			Assert.Equal("OK!", Shop(item));
			Assert.Contains("state: MAIN", Play.Run("print"));
			s = Play.KnockAll();
			Assert.All(Mode.targetObjDict.Keys, k => Assert.Equal("OK!", Shop(k)));
			Assert.Contains("timer: Complete!", s);
		});
	}

	// Whether a box's bottom stands on a surface of the furniture (pieces or a piece), inside its edges.
	static bool OnSurface(Transform furniture, Bounds b) => furniture.GetComponentsInChildren(typeof(AllowedPhysObjs)).Select(a => ((Collider)a.GetComponent(typeof(Collider))).bounds)
		.Any(f => Mathf.Abs(b.min.y - f.max.y) < 0.05f && f.min.x <= b.center.x && b.center.x <= f.max.x && f.min.z <= b.center.z && b.center.z <= f.max.z);

	[Fact]
	public void EachBuildingPutsItsObjectsItsKeyAndTheSpawnOnFurnitureSurfaces()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			// One Home serves all three buildings in turn; each ends by quitting back to the menu,
			// where the next Litterbox call starts.
			foreach (BuildingType type in new[] { BuildingType.Apartment, BuildingType.House, BuildingType.Mansion })
			{
				Play.Litterbox((int)type, 4);
				string layout = Play.Run("print layout"), s = Play.Run("print");
				Building b = (Building)Resources.Load("Buildings/" + type);
				Transform rooms = GameObject.Find("Rooms").transform;
				Assert.StartsWith("building: " + type, layout);
				Assert.InRange(rooms.childCount, b.minRooms, b.maxRooms);
				foreach (Transform room in rooms)
					foreach (Transform o in room.Find("Physics Objects"))
						Assert.True(OnSurface(room.Find("Furniture Objects"), o.GetComponent<Renderer>().bounds), o.name + " off the furniture in " + room.name);
				// The spawn object must rest on the first furniture piece of some room.
				Assert.Contains(rooms.Cast<Transform>(), r => OnSurface(r.Find("Furniture Objects").GetChild(0), LevelManager.spawnObj.GetComponent<Renderer>().bounds));

				// the seed draws a key: it lies on the piece of furniture that the notification names
				System.Text.RegularExpressions.Match key = System.Text.RegularExpressions.Regex.Match(s, "There's a (\\w+) key on the (\\w+) in the ([\\w ]+)!");
				Assert.True(key.Success, s);
				Transform keyRoom = rooms.Find(key.Groups[3].Value);
				Bounds k = keyRoom.Find("Physics Objects/" + key.Groups[1].Value + "(Clone)").GetComponent<Renderer>().bounds;
				Assert.Contains(keyRoom.Find("Furniture Objects").Cast<Transform>(), f => f.name == key.Groups[2].Value + "(Clone)" && OnSurface(f, k));
				Play.Run("key Escape", "click QuitButton", "frames 2");
			}
		});
	}
}
