// Test helper: the start's scenes and commands, driven from a test body that Fresh.Run runs, and the ways into a level the tests share.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

static class Play
{
	/// <summary>
	/// The writer is shared by every Run; each call clears it first, so a result holds only that
	/// call's prints.
	/// </summary>
	static readonly StringWriter output = new StringWriter();
	static readonly Commands commands = new Commands(output);

	// Registers the scenes and loads the first, as the start does.
	public static void Boot()
	{
		Scenes.Register();
		commands.Boot();
	}

	// Runs command lines as the start reads them and returns what they printed.
	public static string Run(params string[] lines)
	{
		output.GetStringBuilder().Clear();
		foreach (string line in lines) commands.Run(line);
		return output.ToString();
	}

	// A save past the tutorial, on its home panel as a new start shows it.
	public static void Home()
	{
		Boot();
		GameManager.saveData.statInts["TutorialComplete"] = 1;
		Menu.ShowHome();
	}

	/// <summary>
	/// This is the first NewMainMenu found; one menu per scene is assumed.
	/// </summary>
	public static NewMainMenu Menu => (NewMainMenu)Object.FindObjectsOfType(typeof(NewMainMenu))[0];

	// The intro played, the player landed on the floor.
	static void Land() => Run("wait 4", "trigger GroundCheck Floor stay");

	// The tutorial from the menu, the player landed.
	public static void Tutorial()
	{
		Run("click TutorialButton");
		Land();
	}

	// Swats the tutorial's mug and knocks its first n targets to the floor; returns the print after.
	public static string KnockTutorial(int n = 3) => Run(new[] { "mouse 0", "trigger Paw Mug", "collide Mug Floor", "collide RubberDuck Floor", "collide YarnBall Floor" }.Take(2 + n).Append("print").ToArray());

	// An objective game from the home panel on a seeded progression: landed, or in the first frames of the intro.
	public static void Objective(int seed, bool land = true)
	{
		// With setSeed on, the objective progression is built from this seed, so the rooms and
		// spawns repeat between runs.
		LevelManager.setSeed = true;
		LevelManager.litterboxSeed = seed;
		Run("click ObjectiveButton", "click 0", "click GoButton");
		if (land) Land();
		else Run("frames 2");
	}

	// The litterbox level of a building (BuildingType index) and seed, chosen on the litterbox panel; landed, or just started.
	public static void Litterbox(int building, int seed, bool land = true)
	{
		Run("click LitterboxButton", "click 0", "click GoButton");
		// The building index is the number of LevelRight presses from the first building.
		for (int i = 0; i < building; i++) Run("click LevelRight");
		Run("select SeedInput", "type " + seed, "click StartButton");
		if (land) Land();
	}

	// Walks into the open transition box and waits for the tally; returns the print.
	public static string IntoBox() => Run("trigger BoxTrigger FPSController(Clone)", "wait 7", "print");

	public static T On<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

	// The command that puts an object at a point, as the physics engine moves a body.
	public static string Place(string name, Vector3 p) => string.Format(CultureInfo.InvariantCulture, "place {0} {1} {2} {3}", name, p.x, p.y, p.z);

	// The active objects of a name, in the order the commands count them ("Mug(Clone)#2" is the second).
	public static GameObject[] Active(string name) => Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(g => g.name == name).ToArray();

	// Uncounted objects whose name (without "(Clone)") passes the test.
	public static PhysObj[] Standing(Func<string, bool> name = null) => Object.FindObjectsOfType(typeof(PhysObj)).Cast<PhysObj>().Where(p => !p.hasBeenCounted && (name == null || name(p.name.Replace("(Clone)", "")))).ToArray();

	// Objects hitting the floor, as the physics engine reports it, each by its name and rank; returns the print after.
	public static string Knock(params PhysObj[] objs)
	{
		foreach (PhysObj o in objs)	// one at a time: a plate breaks into pieces
			Run("collide " + o.name + "#" + (Array.IndexOf(Active(o.name), o.gameObject) + 1) + " Floor");
		return Run("print");
	}

	// Puts an object under a parent away from the origin, breaks it, and checks that its two pieces fly apart from where it broke.
	public static void BreaksApartUnderAParent(Transform obj, Action breakIt)
	{
		Transform shelf = new GameObject("Shelf").transform;
		shelf.position = new Vector3(5f, 0f, 5f);
		// With worldPositionStays true the object keeps its place. The parent's (5, 0, 5) offset
		// makes local and world positions differ.
		obj.SetParent(shelf, true);
		Vector3 at = obj.position;
		breakIt();
		Component[] pieces = shelf.GetComponentsInChildren(typeof(Rigidbody));
		Assert.Equal(2, pieces.Length);
		// A positive dot product means each piece moves away from the point where the object
		// broke.
		Assert.All(pieces, p => Assert.True(Vector3.Dot(((Rigidbody)p).velocity, p.transform.position - at) > 0f));
	}

	// Knocks standing objects down, one at a time, while the level is on and its count is under count; returns the print after.
	public static string KnockAll(int count = int.MaxValue)
	{
		while (LevelManager.roomManager.currGameState == GameStates.MAIN && LevelManager.currGameMode.currNum < count) Knock(Standing()[0]);
		return Run("print");
	}
}
