// The start: command lines standing in for the player's devices and for the physics engine, and printing what the game shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using InControl;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Turns text commands into simulated input, simulated physics messages and printed game state;
/// every result and every error line goes to the one writer given to the constructor.
/// </summary>
public class Commands
{
	readonly TextWriter output;

	public Commands(TextWriter output)
	{
		this.output = output;
	}

	// As Unity starts the game: the first scene, then its first frame.
	public void Boot()
	{
		// Index 0 is the first scene Scenes.Register adds, the menu, so Register has to run before
		// Boot.
		Application.LoadLevel(0);
		Engine.Step();
	}

	// One command; a blank line or one starting with # does nothing; a wrong one prints an error line.
	public void Run(string line)
	{
		// Splits on whitespace but keeps a double-quoted run as one argument with its quotes
		// stripped, so click "Main Menu" gives the two words click and Main Menu; an unclosed
		// quote falls back to plain splitting.
		string[] a = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
		// The # test is made after quote stripping, so a quoted "#x" as first word is a comment
		// too.
		if (a.Length == 0 || a[0].StartsWith("#")) return;
		try
		{
			// The trimmed line goes along for the type command, which needs the text with its own
			// spaces, and for the unknown-command message.
			Do(a, line.Trim());
		}
		catch (Exception e)	// the game's own exceptions are the engine's to log; these are the command's
		{
			// Catching everything keeps one bad command from ending the loop that feeds Run;
			// reading past the arguments, as "key" alone does with a[1], is reported as a missing
			// argument.
			output.WriteLine("error: " + (e is IndexOutOfRangeException ? "missing argument: " + line.Trim() : e.Message));
		}
	}

	/// <summary>
	/// Each branch reads its own arguments; pad, print, and key or mouse with down or up step no
	/// frame, so their effect shows only at the next command that runs frames.
	/// </summary>
	void Do(string[] a, string line)
	{
		switch (a[0])
		{
			case "key": Press(Named<KeyCode>(a[1]), a); break;
			// Mouse buttons are key codes counted on from Mouse0, so "mouse 1" is KeyCode.Mouse1.
			case "mouse": Press(KeyCode.Mouse0 + int.Parse(a[1]), a); break;
			case "pad": InputManager.ActiveDevice.SetControl(Named<InputControlType>(a[1]), Number(a[2])); break;
			case "look":
				Input.SetAxis("Mouse X", Number(a[1]));
				Input.SetAxis("Mouse Y", Number(a[2]));
				Frames(1);
				// Zeroing after one frame makes the movement a single-frame mouse delta rather
				// than a steady turn.
				Input.SetAxis("Mouse X", 0f);
				Input.SetAxis("Mouse Y", 0f);
				break;
			case "type":
				UIInput input = UICamera.selectedObject ? UICamera.selectedObject.GetComponent<UIInput>() : null;
				if (!input) throw new ArgumentException("no input selected");
				// Substring(4) drops the word type from the trimmed line, so "type  Tom  Cat"
				// gives "Tom  Cat" with its inner spaces kept, which the argument split would
				// lose.
				input.value = line.Substring(4).Trim();
				Frames(1);
				break;
			case "click":
				GameObject go = Find(a[1]);
				Collider c = go.GetComponent<Collider>();
				// An object without a collider is still clicked; only a present but disabled
				// collider refuses.
				if (c && !c.enabled) throw new ArgumentException(a[1] + " takes no clicks now");
				UICamera.Click(go);
				Frames(1);
				break;
			case "hover": UICamera.hoveredObject = Find(a[1]); Frames(1); break;
			case "select": UICamera.selectedObject = Find(a[1]); Frames(1); break;
			case "drag":
				// NGUI's slider and scroll bar both derive from UIProgressBar, so one value setter
				// covers both.
				UIProgressBar bar = Find(a[1]).GetComponent<UIProgressBar>();
				if (!bar) throw new ArgumentException(a[1] + " is no slider or scroll bar");
				bar.value = Number(a[2]);
				Frames(1);
				break;
			case "frames": Frames(int.Parse(a[1])); break;
			// With a frame time of 0.02 s, "wait 0.1" gives ceiling(5 - 0.001) = 5 frames; the
			// small subtraction keeps a float quotient such as 5.0000001 from rounding up to 6.
			case "wait": Frames((int)Math.Ceiling(Number(a[1]) / Engine.FrameTime - 0.001)); break;
			case "trigger":
				string phase = a.Length > 3 ? a[3] : "enter";
				if (phase != "enter" && phase != "stay" && phase != "exit") throw new FormatException("enter, stay or exit, not " + phase);
				// "stay" becomes OnTriggerStay; trigger messages carry the other collider itself
				// rather than a Collision.
				Contact(a, "OnTrigger" + char.ToUpper(phase[0]) + phase.Substring(1), (other, first) => other);
				break;
			case "collide":
				bool stay = a[^1] == "stay";
				// "collide A B 3 stay" has five words, more than 4, so speed is 3; "collide A B
				// stay" has four, so speed stays 5; "collide A B 2" gives 2.
				float speed = a.Length > (stay ? 4 : 3) ? Number(a[3]) : 5f;
				// The first object's value is up times -speed, the second's up times +speed.
				Contact(a, stay ? "OnCollisionStay" : "OnCollisionEnter", (other, first) => new Collision(other, Vector3.up * (first ? -speed : speed)));
				break;
			case "place": Find(a[1]).transform.position = new Vector3(Number(a[2]), Number(a[3]), Number(a[4])); Frames(1); break;	// as the physics engine moves a body
			case "print": Print(a.Length > 1 ? a[1] : "screen"); break;
			default: throw new ArgumentException("unknown command: " + line);
		}
	}

	// "down" and "up" hold and release; no word is a press: down for a frame, then up for a frame.
	void Press(KeyCode key, string[] a)
	{
		string how = a.Length > 2 ? a[2] : "press";
		if (how != "press" && how != "down" && how != "up") throw new FormatException("down or up, not " + how);
		Input.SetKey(key, how != "up");
		if (how != "press") return;
		Frames(1);
		Input.SetKey(key, false);
		Frames(1);
	}

	void Frames(int n)
	{
		// Stops early once the game asks to quit, so a long frames or wait command ends there.
		for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Step();
	}

	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
	/// <summary>
	/// Case is ignored; a name starting with a digit is refused because Enum.TryParse would take it
	/// as the underlying number.
	/// </summary>
	static T Named<T>(string s) where T : struct, Enum => !char.IsDigit(s[0]) && Enum.TryParse(s, true, out T v) ? v : throw new FormatException("no " + typeof(T).Name + " " + s);

	// An active object by path ("a/b"), or by name with "#n" for the n-th of that name.
	static GameObject Find(string name)
	{
		// "Cat#2" gives hash 3, n 2 and name Cat; a # at index 0 is kept as part of the name, and
		// n defaults to 1.
		int hash = name.LastIndexOf('#'), n = hash > 0 ? int.Parse(name.Substring(hash + 1)) : 1;
		if (hash > 0) name = name.Substring(0, hash);
		// A name with a slash goes to GameObject.Find as a path and ignores n; otherwise the n-th
		// active object with exactly that name, in the order FindObjectsOfType returns them, is
		// taken.
		GameObject go = name.Contains('/') ? GameObject.Find(name)
			: Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(g => g.name == name).ElementAtOrDefault(n - 1);
		return go ? go : throw new ArgumentException("no active object " + name);
	}

	// As the physics engine: each side gets the message about the other's collider (the first moving down onto the second), then a frame runs; a disabled collider takes no contacts.
	void Contact(string[] a, string message, Func<Collider, bool, object> about)
	{
		GameObject x = Find(a[1]), y = Find(a[2]);
		Collider cx = x.GetComponent<Collider>(), cy = y.GetComponent<Collider>();
		// When both lack a collider, the first object is the one named.
		if (!cx || !cy) throw new ArgumentException((cx ? y : x).name + " has no collider");
		if (!cx.enabled || !cy.enabled) throw new ArgumentException((cx.enabled ? y : x).name + "'s collider is off");	// the physics engine ignores it
		// DontRequireReceiver lets the message pass objects with no handler for it without an
		// error.
		x.SendMessage(message, about(cy, true), SendMessageOptions.DontRequireReceiver);
		y.SendMessage(message, about(cx, false), SendMessageOptions.DontRequireReceiver);
		Frames(1);
	}

	void Print(string what)
	{
		switch (what)
		{
			case "screen": Screen(); break;
			case "save": Save(); break;
			case "layout": Layout(); break;
			case "objects":
				foreach (PhysObj p in Object.FindObjectsOfType(typeof(PhysObj)))
					output.WriteLine("object " + p.name + " at " + V(p.transform.position) + (p.hasBeenCounted ? " (counted)" : ""));
				break;
			case "player": Player(); break;
			case "sprites":
				foreach (UISprite s in Object.FindObjectsOfType(typeof(UISprite)))
					if (s.enabled && !string.IsNullOrEmpty(s.spriteName)) output.WriteLine("sprite " + Name(s) + ": " + s.spriteName);
				break;
			default: throw new FormatException("print what: " + what);
		}
	}

	// The scene, the menu screen or the level's state, score and timer, then every active label with text.
	void Screen()
	{
		output.WriteLine("scene: " + Application.loadedLevelName);
		RoomManager rm = LevelManager.roomManager;
		// Scenes.Level builds a room manager and Scenes.Menu does not, so without one the menu
		// state is printed instead.
		if (rm)
		{
			output.WriteLine("state: " + rm.currGameState + (rm.initialized ? "" : " (intro)"));
			GameMode gm = LevelManager.currGameMode;
			if (gm != null) output.WriteLine("mode: " + gm.mode + ", goal: " + gm.currNum + "/" + gm.targetNum);
			if (rm.playerUI) output.WriteLine("score: " + Text(rm.playerUI.scoreLabel) + "\ntimer: " + Text(rm.playerUI.timerLabel));
			output.WriteLine("total score: " + LevelManager.currScore);
			Color c = rm.roomLight.color;
			output.WriteLine(string.Format(CultureInfo.InvariantCulture, "light: {0:0.##}, colour ({1:0.##}, {2:0.##}, {3:0.##})", rm.roomLight.intensity, c.r, c.g, c.b));
			output.WriteLine("music: " + (rm.audioSourceMusic.isPlaying ? "playing" : "stopped") + ", volume " + rm.audioSourceMusic.volume.ToString("0.##", CultureInfo.InvariantCulture));
			output.WriteLine("gravity: " + V(Physics.gravity));
		}
		else output.WriteLine("menu: " + LevelManager.currGUIState);
		OptionsPanel options = ControlManager.optionsScript;
		if (options && options.gameObject.activeInHierarchy) output.WriteLine("options: " + options.currScreen);
		if (UICamera.selectedObject) output.WriteLine("selected: " + UICamera.selectedObject.name);
		foreach (UILabel l in Object.FindObjectsOfType(typeof(UILabel)))
			if (l.enabled && l.text != "") output.WriteLine("label " + Name(l) + ": " + Text(l));
	}

	/// <summary>
	/// A label named Label under Start prints as Start/Label; a root object gives its bare name.
	/// </summary>
	static string Name(Component c) => (c.transform.parent ? c.transform.parent.name + "/" : "") + c.name;

	// The player: body, velocity and movement state, the camera's height and pitch, the paw's swing, what the mouth holds.
	void Player()
	{
		// Takes the first RigidbodyFPS found; with none, the print fails with "no player".
		RigidbodyFPS p = Object.FindObjectsOfType(typeof(RigidbodyFPS)).FirstOrDefault() as RigidbodyFPS ?? throw new ArgumentException("no player");
		Transform cam = p.FPSCamera.transform, paw = cam.GetComponentInChildren(typeof(SwatPaw)).transform;
		output.WriteLine("player at " + V(p.transform.position) + " turned " + Deg(p.transform.eulerAngles.y) + ", velocity " + V(p.thisRB.velocity) + ", " + p.currState);
		output.WriteLine("camera at " + V(cam.localPosition) + " pitch " + Deg(cam.localEulerAngles.x) + ", paw camera at " + V(paw.parent.localPosition)
			+ ", paw " + (paw.GetComponent<Renderer>().enabled ? "out" : "in") + " turned " + Deg(paw.localEulerAngles.y) + (cam.GetComponent<MeowthButton>().holdingObj ? ", holding" : ""));
	}

	/// <summary>
	/// Maps any angle to -180..180: 350 gives (350 + 540) % 360 - 180 = -10, and -190 gives 170.
	/// </summary>
	static string Deg(float a) => Math.Round((a % 360 + 540) % 360 - 180).ToString(CultureInfo.InvariantCulture);

	/// <summary>
	/// Keeps a multi-line label on one output line.
	/// </summary>
	static string Text(UILabel l) => l.text.Replace("\n", " | ");

	void Save()
	{
		SaveDatas s = GameManager.saveData ?? throw new InvalidOperationException("no save loaded");
		// Names and unlock flags are paired by index.
		output.WriteLine("cats: " + string.Join(", ", s.catNames.Select((n, i) => n + (s.catsUnlocked[i] ? "" : " (locked)"))));
		var photos = new[] { (s.catPhotosL, s.catPhotosLUnlocked), (s.catPhotosP, s.catPhotosPUnlocked), (s.catPhotosS, s.catPhotosSUnlocked),
			(s.otherPhotosL, s.otherPhotosLUnlocked), (s.otherPhotosP, s.otherPhotosPUnlocked), (s.otherPhotosS, s.otherPhotosSUnlocked) };
		// Each of the six pairs holds a name list and an unlock list of matching indices; only
		// names whose flag is true are printed.
		output.WriteLine("photos unlocked: " + string.Join(", ", photos.SelectMany(p => p.Item1.Where((n, i) => p.Item2[i]))));
		// Zero stats are skipped to keep the output short; the same goes for float stats and hit
		// counts below.
		foreach (KeyValuePair<string, int> p in s.statInts) if (p.Value != 0) output.WriteLine(p.Key + ": " + p.Value);
		foreach (KeyValuePair<string, float> p in s.statFloats) if (p.Value != 0) output.WriteLine(p.Key + ": " + p.Value.ToString("0.##", CultureInfo.InvariantCulture));
		foreach (KeyValuePair<string, Dictionary<string, int>> t in s.objHitDict)
			foreach (KeyValuePair<string, int> o in t.Value) if (o.Value != 0) output.WriteLine("hits " + t.Key + "/" + o.Key + ": " + o.Value);
		// The stored level type is printed as its BuildingType name.
		foreach (SavedLevels.LevelData l in GameManager.savedLevels.savedLevels) output.WriteLine("saved level: " + (BuildingType)l.levelType + " seed " + l.levelSeed);
	}

	// The generated building: its rooms (trigger centre and size, furniture and objects), doors, spawn point and transition box.
	void Layout()
	{
		GameObject rooms = GameObject.Find("Rooms");
		Building b = LevelManager.currBuilding;
		if (!rooms || b == null) throw new ArgumentException("no generated building");
		output.WriteLine("building: " + b.buildingName + " " + b.width + "x" + b.height + ", seed " + LevelManager.actualSeed + ", mode " + LevelManager.currGameMode?.mode);
		foreach (Transform room in rooms.transform)
		{
			// Each room child needs Trigger, Physics Objects and Furniture Objects children;
			// BuildingGenerator.PlaceObjs reads the last two the same way.
			Transform t = room.Find("Trigger");
			Vector3 size = t.GetComponent<BoxCollider>().size;
			// The trigger's x and z sizes give the room's floor plan.
			output.WriteLine("room " + room.name + ": at " + V(t.position) + " size " + size.x + "x" + size.z + ", objects " + room.Find("Physics Objects").childCount
				+ ", furniture " + string.Join(", ", room.Find("Furniture Objects").Cast<Transform>().Select(f => f.name.Replace("(Clone)", "") + " " + V(f.position))));
		}
		output.WriteLine("doors: " + GameObject.Find("Doors").transform.childCount);
		if (LevelManager.spawnObj) output.WriteLine("spawn: " + V(LevelManager.spawnObj.transform.position));
		// Looks for the instantiated prefab's name, so an object renamed on spawn is not found
		// here.
		GameObject box = GameObject.Find("TransitionBox(Clone)");
		if (box) output.WriteLine("transition box: " + V(box.transform.position));
	}

	/// <summary>
	/// Invariant culture keeps the decimal point a dot on any system locale, as Number expects when
	/// reading.
	/// </summary>
	static string V(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
}
