/*
 * Drives whole levels frame by frame through Play commands to check special events, photo frames
 * and their unlocks, room and ray culling, paw touches, generated props and the box indicator.
 * Most tests go home, then open a litterbox level whose seed fixes the shuffled event order. They
 * advance time with "frames", "wait" or the Until helper, then read the scene, LevelManager and
 * the save. A destroyed object is checked with Assert.False on the object itself, through
 * UnityEngine.Object's conversion to bool.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EventAndPropTests
{
	static void Until(Func<bool> done, float seconds)
	{
		// Steps one frame at a time and fails after seconds × 60 frames, so it counts on 60 frames
		// a second: a limit of 95 s allows 5700 frames.
		for (int i = 0; !done(); i++)
		{
			Assert.True(i < seconds * 60, "still waiting after " + seconds + " s");
			Play.Run("frames 1");
		}
	}

	// A furniture prefab placed in the first room, as the building generator places it.
	static GameObject Furnish(string prefab)
	{
		// roomNum 0 ties the piece to the first room for DisableRenderers.
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Furniture/" + prefab), new Vector3(3f, 0f, -3f), Quaternion.Euler(-90f, 0f, 0f));
		go.GetComponent<DisableRenderers>().roomNum = 0;
		return go;
	}

	/// <summary>
	/// The event names in queue order, the next one to start first.
	/// </summary>
	static string Events() => string.Join(",", LevelManager.currEvents.Select(e => e.eventName));

	[Fact]
	public void TheBadgeStartsTheNextEventWhichTheFlashySettingStops()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			Play.Litterbox(0, 9);	// the seed shuffles the events
			Assert.Equal("EvDisco,EvDim,EvMouse,EvLaser", Events());
			RoomManager rm = LevelManager.roomManager;
			Light light = rm.roomLight;
			// The badge can take up to 95 s to appear.
			Until(() => GameObject.Find("EventBadge(Clone)"), 95);
			Transform badge = GameObject.Find("EventBadge(Clone)").transform, panel = rm.playerUI.eventPanel.transform;
			float far = Vector3.Distance(badge.position, panel.position);
			Play.Run("wait 2.2");
			// Over 2.2 s the badge has moved closer to the event panel.
			Assert.True(Vector3.Distance(badge.position, panel.position) < far);
			Until(() => rm.inEvent, 5);
			// The badge is destroyed once the event begins.
			Assert.False(badge);
			Assert.Contains("label EventPanel/EventLabel: Event: Disco Lights", Play.Run("print"));
			Assert.Equal(1.5f, light.intensity);
			Color color = light.color;
			float turn = light.transform.eulerAngles.y;
			Play.Run("wait 1");
			Assert.NotEqual(color, light.color);
			// The light turns 30 degrees in a second; % 360 covers the wrap, so a start at 340
			// expects 10, checked to one decimal place.
			Assert.Equal((turn + 30f) % 360f, light.transform.eulerAngles.y, 1);
			// Turning flashy effects off mid-event ends the disco at once.
			Play.Run("key Escape", "click OptionsButton", "click AVTab", "click FlashyToggle", "click OptionsSaveButton", "click OptionsBackButton", "click ResumeButton");
			Assert.False(rm.inEvent);
			Assert.Equal(Color.white, light.color);
			Assert.Equal(1f, light.intensity);
			Assert.Null(light.cookie);
			// The light returns to its resting colour, intensity and angles, and the disco leaves
			// the queue.
			Assert.Equal(new Vector3(50f, 330f, 0f), light.transform.eulerAngles);
			Assert.DoesNotContain("EventPanel", Play.Run("print"));
			Assert.Equal("EvDim,EvMouse,EvLaser", Events());
		});
	}

	[Fact]
	public void WhileFlashyEffectsAreOffTheBadgeSkipsAFlashyEventAndTheTimerEndsTheNext()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			Play.Run("click OptionsButton", "click AVTab", "click FlashyToggle", "click OptionsSaveButton", "click OptionsBackButton");
			Play.Litterbox(0, 9);
			RoomManager rm = LevelManager.roomManager;
			// Disco is flashy and is skipped, so the first event to start is Lights Out.
			Until(() => rm.inEvent, 95);
			Assert.Contains("label EventPanel/EventLabel: Event: Lights Out", Play.Run("print"));
			// The running event stays at the head of the queue until it ends.
			Assert.Equal("EvDim,EvMouse,EvLaser", Events());
			Assert.Equal(0.1f, rm.roomLight.intensity);
			Assert.Equal(0f, rm.audioSourceMusic.volume);
			// Lights Out lasts 30 s, so 30.1 s is just past its end.
			Play.Run("wait 30.1");
			Assert.False(rm.inEvent);
			Assert.Equal(1f, rm.roomLight.intensity);
			Assert.Equal(1f, rm.audioSourceMusic.volume);
			Assert.True(rm.audioSourceMusic.isPlaying);
			Assert.Equal("EvMouse,EvLaser", Events());
			LevelManager.currEvents.RemoveAt(0);	// the flashy drone left last: its badge passes and a new list goes on
			Until(() => rm.inEvent, 190);
			// Whatever event starts next is not a flashy one.
			Assert.False(LevelManager.currEvents[0].flashy);
		});
	}

	[Fact]
	public void LowGravityLastsItsTime()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			((SpecialEvent)Resources.Load("Data/Events/LowGravity")).excludeFromLB = false;	// litterbox levels leave it out
			Play.Litterbox(0, 1);	// low gravity first
			Assert.Equal("EvGravity,EvMouse,EvLaser,EvDim,EvDisco", Events());
			Until(() => LevelManager.roomManager.inEvent, 95);
			Assert.Equal(new Vector3(0f, -1.622f, 0f), Physics.gravity);
			Play.Run("wait 25.1");
			// After 25.1 s gravity is back to the usual -9.81.
			Assert.Equal(new Vector3(0f, -9.81f, 0f), Physics.gravity);
		});
	}

	[Fact]
	public void TheMouseRoamsTurnsOnContactAndComesBackInside()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			Play.Litterbox(0, 1);	// the mouse hunt first
			Until(() => GameObject.Find("Mouse(Clone)"), 95);
			Transform mouse = GameObject.Find("Mouse(Clone)").transform;
			// The first frame after the spawn sets the start point for the distance check.
			Play.Run("frames 1");
			Vector3 at = mouse.position;
			Play.Run("wait 0.5");
			Assert.True(Vector3.Distance(at, mouse.position) > 1f);
			Vector3 dir = mouse.right;
			Play.Run("collide Mouse(Clone) Wall(Clone) stay");
			// A wall contact turns the mouse by at least 100 degrees.
			Assert.True(Vector3.Angle(dir, mouse.right) >= 100f);
			Play.Run("place Mouse(Clone) 100 0 100", "frames 1");
			// One frame after it is put far outside, the mouse stands within 0.2 units, measured
			// on x and z, of some room's trigger.
			Assert.Contains(LevelManager.roomTransforms, r => Vector2.Distance(new Vector2(r.Find("Trigger").position.x, r.Find("Trigger").position.z), new Vector2(mouse.position.x, mouse.position.z)) < 0.2f);
			Play.Run("wait 30");
			// The mouse is gone 30 s later.
			Assert.False(mouse);
		});
	}

	[Fact]
	public void TheDroneRoamsAndItsDeathRayPointsAtWhatItHits()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			Play.Litterbox(0, 8);	// the laser drone first
			Until(() => GameObject.Find("LaserDrone(Clone)"), 95);
			Transform drone = GameObject.Find("LaserDrone(Clone)").transform, sparks = drone.Find("Sparks");
			Vector3 at = drone.position, hit = sparks.position;
			Play.Run("wait 0.5");
			Assert.True(Vector3.Distance(at, drone.position) > 0.5f);
			Vector3 dir = drone.forward;
			Play.Run("collide LaserDrone(Clone) Mug(Clone)");	// it turns off the mug and knocks it loose
			// Hitting the mug changes the drone's heading.
			Assert.NotEqual(dir, drone.forward);
			do
			{
				at = drone.position;
				dir = drone.forward;
				Play.Run("frames 1");
			}
			while (sparks.position == hit);
			// Shifts the sparks by the drone's last step back to the old frame, so the ray from at
			// along dir can be compared.
			hit = sparks.position - drone.position + at;	// the sparks moved on with the drone
			// The sparks lie on the old heading, within 0.1 degrees.
			Assert.True(Vector3.Angle(hit - at, dir) < 0.1f);
			int mask = LayerMask.GetMask("Level", "Wall", "Floor", "PlayObj");
			// The hit point lies on the bounds of a collider on one of the four ray layers, to
			// within 0.001 units.
			Assert.Contains(Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>(), c => (mask & 1 << c.gameObject.layer) != 0 && (c.bounds.ClosestPoint(hit) - hit).sqrMagnitude < 1e-6f);
			Rigidbody mug = Play.Active("Mug(Clone)")[0].GetComponent<Rigidbody>();
			// The sparks push the mug by an impulse of 50 against sparks.forward: a mug of mass 2
			// loses 25 units of speed along that axis.
			Vector3 pushed = mug.velocity - 50f / mug.mass * sparks.forward;
			Play.Run("trigger Sparks Mug(Clone)");
			Assert.True((pushed - mug.velocity).magnitude < 1e-3f);
			Play.Run("wait 20");
			// The drone is gone after 20 s.
			Assert.False(drone);
		});
	}

	/// <summary>
	/// Joins the six lists in a fixed order: cat landscape, portrait and square, then the same
	/// three for the other pets.
	/// </summary>
	static string[] Photos(FramePhotoList cats, FramePhotoList pets) => new[] { cats.landscapePhotos, cats.portraitPhotos, cats.squarePhotos, pets.landscapePhotos, pets.portraitPhotos, pets.squarePhotos }.SelectMany(l => l).ToArray();

	[Fact]
	public void FramesTakeTheirPhotosFromTheShuffledListsAndAKnockedFrameUnlocksItsPhotoOnce()
	{
		string dir = Fresh.Run(() =>
		{
			Play.Home();
			Play.Litterbox(2, 5);
			GameObject[] frames = Play.Active("TestFrame(Clone)");
			Assert.NotEmpty(frames);
			string[] shown = frames.Select(f => f.GetComponent<PhotoFrame>().photoName).ToArray(), left = Photos(LevelManager.currCatPhotos, LevelManager.currDogPhotos);
			// Every shipped photo is either on a frame or still left in the shuffled lists, and
			// each appears exactly once.
			Assert.Equal(Photos((FramePhotoList)Resources.Load("Data/Photos/CatPhotos"), (FramePhotoList)Resources.Load("Data/Photos/OtherPetPhotos")).OrderBy(n => n), shown.Concat(left).OrderBy(n => n));
			PhotoFrame frame = frames[0].GetComponent<PhotoFrame>();
			Assert.Equal(frame.photoName, frame.interiorRenderer.material.mainTexture.name);
			// The cat's name is the part before "_"; for Magoo_1 that is Magoo.
			string cat = frame.photoName.Split('_')[0];
			Assert.Equal(cat, frame.nameplate.GetComponent<TextMesh>().text);
			GameManager.saveData.statInts["PhotosFound"] = 9;
			// Knocking the same frame down twice counts once: 9 becomes 10, which also gives the
			// 10-photo achievement.
			string shows = Play.Run("collide TestFrame(Clone) Floor", "print", "collide TestFrame(Clone) Floor", "print save");
			Assert.Contains("label UpgradePanel/UpgradeLabel: New photo! (" + cat + "), [b78c5b]New cat unlocked!", shows);
			Assert.Contains("label AchievementNotification(Clone)/Name: Photo Gatherer", shows);
			Assert.Contains("photos unlocked: " + frame.photoName + "\n", shows);
			Assert.Contains("PhotosFound: 10\n", shows);
			Assert.Contains("A_PHOTOS_10: 1\n", shows);
		});
		Fresh.Run(() =>
		{
			Play.Boot();
			// After a reboot on the same folder, the photo, the achievement and the count are all
			// still in the save.
			Assert.Matches("photos unlocked: [A-Za-z]+_[0-9]\nA_PHOTOS_10: 1\n(.*\n)*PhotosFound: 10\n", Play.Run("print save"));
		}, dir);
	}

	[Fact]
	public void PhotoAchievementsComeAt100And200PhotosAndAPhotoCountsOnce()
	{
		Fresh.Run(() =>
		{
			Play.Boot();
			GameManager.saveData.statInts["PhotosFound"] = 99;
			GameManager.UnlockPhoto(4, "Rex_2");
			// A photo found before and a photo not in list 4 both leave the count unchanged, so
			// only Rex_2 counts: 99 to 100.
			GameManager.UnlockPhoto(4, "Rex_2");	// found before
			GameManager.UnlockPhoto(4, "Nippy_1");	// not a photo of that list
			Assert.Equal(100, GameManager.saveData.statInts["PhotosFound"]);
			GameManager.saveData.statInts["PhotosFound"] = 199;
			// 199 to 200 brings the 200-photo achievement.
			GameManager.UnlockPhoto(0, "Nippy_1");
			string shows = Play.Run("print", "print save");
			Assert.Contains("label AchievementNotification(Clone)/Name: Photo Collector\n", shows);
			Assert.Contains("label AchievementNotification(Clone)/Name: Photo Hoarder\n", shows);
			Assert.Contains("photos unlocked: Nippy_1, Rex_2\nA_PHOTOS_10: 1\nA_PHOTOS_100: 1\nA_PHOTOS_200: 1\n", shows);
			Assert.Contains("PhotosFound: 200\n", shows);
		});
	}

	[Fact]
	public void PhotoSpawnerTestLaysEveryPhotoOut()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			Play.Litterbox(0, 3);
			string[] left = Photos(LevelManager.currCatPhotos, LevelManager.currDogPhotos);
			PhotoSpawnerTest spawner = new GameObject("Photo Spawner").AddComponent<PhotoSpawnerTest>();
			spawner.transform.position = new Vector3(2f, 3f, -1f);
			spawner.framePrefab = (GameObject)Resources.Load("Prefabs/Objects/TestFrame");
			spawner.columns = 4;
			// Six frames per photo at 60 frames a second is one a tenth of a second, plus 30 spare
			// frames: 20 photos need 150 frames.
			Play.Run("frames " + (6 * left.Length + 30));	// one a tenth of a second
			Transform laid = GameObject.Find("Photo Frames").transform;
			Assert.Equal(left.OrderBy(n => n), laid.Cast<Transform>().Select(t => t.GetComponent<PhotoFrame>().photoName).OrderBy(n => n));
			// Frames fill a grid four wide from the spawner's point downwards. Index 5 lands in
			// column 1, row 1, at (3, 2, -1).
			for (int i = 0; i < laid.childCount; i++) Assert.True(new Vector3(2f + i % 4, 3f - i / 4, -1f) == laid.GetChild(i).position);
			// The spawner uses up every photo left in the lists.
			Assert.Empty(Photos(LevelManager.currCatPhotos, LevelManager.currDogPhotos));
		});
	}

	/// <summary>
	/// Checks only renderers active in the hierarchy; with none, All gives true.
	/// </summary>
	static bool Shown(Transform t, bool on = true) => t.GetComponentsInChildren<Renderer>(false).All(r => r.enabled == on);

	[Fact]
	public void EnteringARoomShowsItAndItsNeighboursOnlyAndFarFurnitureHides()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			Play.Litterbox(2, 5);
			var rooms = LevelManager.roomTransforms;
			for (int i = 0; i < rooms.Count; i++)
			{
				Play.Run("trigger \"Rooms/" + rooms[i].name + "/Trigger\" FPSController(Clone) stay");
				Assert.Equal(rooms[i], LevelManager.currRoomTransform);
				// Only the room the player is in and its neighbours show their furniture and
				// physics objects.
				for (int j = 0; j < rooms.Count; j++) Assert.Equal(i == j || LevelManager.adjRooms[i].Contains(j), Shown(rooms[j].Find("Furniture Objects")) && Shown(rooms[j].Find("Physics Objects")));
				Play.Run("trigger \"Rooms/" + rooms[i].name + "/Trigger\" FPSController(Clone) exit");
			}
			// At least one room is not a neighbour of every other, so the check above also covers
			// hidden rooms.
			Assert.Contains(LevelManager.adjRooms, a => a.Count < rooms.Count - 1);
			Transform furniture = rooms[rooms.Count - 1].Find("Furniture Objects");
			Vector3 at = LevelManager.roomManager.playerObj.transform.position;
			Play.Run("place FPSController(Clone) 150 1 -10", "wait 0.6");
			// 0.6 s after the player moves far away, the last room's furniture is hidden.
			Assert.True(Shown(furniture, false));
			Play.Run(Play.Place("FPSController(Clone)", at), "wait 0.6");
			Assert.True(Shown(furniture));

			// the culling rays show what they hit until 5 s after the last hit
			OcclusionCulling culling = new GameObject("Culling").AddComponent<OcclusionCulling>();
			(culling.cam, culling.renderDistance, culling.maxNumRays, culling.rayLayers) = (LevelManager.roomManager.playerCamera, 50f, 4, 1 << 31);
			GameObject seen = new GameObject("Seen") { layer = 31 };
			seen.AddComponent<BoxCollider>().size = Vector3.one * 4f;
			Renderer shown = seen.AddComponent<MeshRenderer>();
			string inView = Play.Place("Seen", culling.cam.transform.position + culling.cam.transform.forward * 10f), away = "place Seen 0 -100 0";
			// The second sighting restarts the 5 s timer. After 2.5 s away it is 5.5 s since the
			// first hit, yet the object is still shown.
			Play.Run(inView, "frames 5", away, "wait 3", inView, "frames 5", away, "wait 2.5");
			Assert.True(shown.enabled);
			Play.Run("wait 3");
			// Another 3 s makes 5.5 s since the last hit, so the renderer turns off.
			Assert.False(shown.enabled);
		});
	}

	/// <summary>
	/// Clip names of the sources playing now, with "(loop)" on looping ones; sources with no clip
	/// are skipped.
	/// </summary>
	static string[] Playing() => Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Where(a => a.isPlaying && a.clip).Select(a => a.clip.name + (a.loop ? " (loop)" : "")).ToArray();

	[Fact]
	public void PawTouchesWorkTheFurniture()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			Play.Litterbox(2, 5);
			const string swat = "mouse 0 down", reach = "frames 3", done = "mouse 0 up";	// the paw's collider is on while it swings
			ParticleSystem water = Play.Active("Faucet")[0].GetComponent<ParticleSystem>();
			Play.Run(swat, reach, "trigger Faucet Paw", done);
			// The first touch turns the faucet's water on.
			Assert.True(water.isPlaying);
			Play.Run("wait 3");
			Assert.Contains("Water (loop)", Playing());
			Play.Run("key Escape", "frames 3");	// paused: no new sound is taken from the pool, and it plays again on resume
			Assert.DoesNotContain(Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>(), a => a.clip && a.clip.name == "Water");
			Play.Run("click ResumeButton", "frames 2");
			Assert.Contains("Water (loop)", Playing());
			Play.Run(swat, reach, "trigger Faucet Paw", "trigger PianoKeys Paw", done);
			// A second touch turns the water off, and its loop sound stops with it.
			Assert.False(water.isPlaying);
			Assert.DoesNotContain("Water (loop)", Playing());
			Assert.Contains("PianoNote", Playing());
			GameObject box = Play.Active("CardboardBox(Clone)")[0];
			for (int hits = 2; hits >= 0; hits--)
			{
				Play.Run(swat, reach, "trigger CardboardBox(Clone) Paw", done);
				Assert.Single(Object.FindObjectsOfType(typeof(BICrabParticles)));
				// Hitpoints read 2, then 1 after the first two swats; each swat gives one particle
				// burst that is gone 1.6 s later.
				if (hits > 0) Assert.Equal(hits, box.GetComponent<DamageableObject>().hitpoints);
				Play.Run("wait 1.6");
				Assert.Empty(Object.FindObjectsOfType(typeof(BICrabParticles)));
			}
			// The third swat destroys the box.
			Assert.False(box);
			CandlestickFire candle = (CandlestickFire)Object.FindObjectsOfType(typeof(CandlestickFire))[0];
			Vector3 at = candle.transform.position;
			// The player stands 1 unit short of the candle in z, at paw height, so the swing
			// reaches it.
			Play.Run(Play.Place("FPSController(Clone)", new Vector3(at.x, 0.9f, at.z - 1)), swat, reach, "trigger Paw Candlestick(Clone)", done);
			Assert.True(candle.candleRB.velocity.magnitude > candle.extinguishSpeed);
			// The candle moves faster than extinguishSpeed and its fire goes out.
			Assert.False(candle.fireParticles[0].activeSelf);
		});
	}

	[Fact]
	public void GeneratedPropsDoorsLightsAndPooledParticles()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			Play.Litterbox(2, 5, false);
			Until(() => Object.FindObjectsOfType(typeof(DoorControl)).Length > 0, 5);
			DoorControl[] doors = Object.FindObjectsOfType(typeof(DoorControl)).Cast<DoorControl>().ToArray();
			float[] closed = doors.Select(d => d.transform.localEulerAngles.y).ToArray();
			Play.Run("wait 4", "trigger GroundCheck Floor stay");
			// (now - closed + 360) % 360 covers the wrap: closed at 300 and now at 30 gives 90.
			for (int i = 0; i < doors.Length; i++) Assert.InRange((doors[i].transform.localEulerAngles.y - closed[i] + 360f) % 360f, 85f, 90f);	// caught on their first step
			Transform door = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/Walls/Door"), Vector3.zero, Quaternion.Euler(-90f, 270f, 0f))).transform;
			Play.Run("wait 2");
			Assert.Equal(0f, door.localEulerAngles.y);	// closed at 270, it opens to 360 and stops there
			foreach (RandomizeMesh book in Object.FindObjectsOfType(typeof(RandomizeMesh)))
			{
				// Each book shows one of its mesh variants, and its outline uses the outline mesh
				// at the same index.
				int n = Array.IndexOf(book.meshVariants, book.GetComponent<MeshFilter>().sharedMesh);
				Assert.True(n >= 0);
				Assert.Equal(book.outlineMeshes[n], book.transform.Find("ObjOutline").GetComponent<MeshFilter>().sharedMesh);
			}
			GameObject mug = Play.Active("Mug(Clone)")[0];
			int goal = LevelManager.currGameMode.currNum;
			Play.Run("trigger Opening Mug(Clone)");	// the trash can counts it
			Assert.True(mug.GetComponent<PhysObj>().hasBeenCounted);
			// The trash can counts the mug once, raising the goal count by one.
			Assert.Equal(goal + 1, LevelManager.currGameMode.currNum);
			GameObject fall = LevelManager.roomManager.particlePool.Single(p => p.activeSelf);
			// One pooled effect plays at the mug, only its first particle system running, and is
			// back in the pool 1.6 s later.
			Assert.Equal(new[] { true, false, false }, fall.GetComponentsInChildren<ParticleSystem>(true).Select(p => p.isPlaying));
			Assert.True(fall.transform.position == mug.transform.position);
			Play.Run("wait 1.6");
			Assert.DoesNotContain(LevelManager.roomManager.particlePool, p => p.activeSelf);
			DateTime today = DateTime.Now;
			foreach (int from in new[] { -1, 1 })
			{
				EnableObjectOnDates dates = (EnableObjectOnDates)Furnish("Bookshelf").GetComponentInChildren(typeof(EnableObjectOnDates));
				(dates.startYear, dates.startMonth, dates.startDay) = (today.AddDays(from).Year, today.AddDays(from).Month, today.AddDays(from).Day);
				(dates.endYear, dates.endMonth, dates.endDay) = (today.AddDays(2).Year, today.AddDays(2).Month, today.AddDays(2).Day);
				Play.Run("frames 1");
				// With the window ending in two days, a start yesterday shows the object and a
				// start tomorrow hides it.
				Assert.Equal(from < 0, dates.gameObject.activeSelf);
			}
			InsideBox inside = Play.On<InsideBox>("BoxTrigger");
			Play.Run("trigger BoxTrigger FPSController(Clone)");
			Assert.True(inside.catInBox);
			Play.Run("trigger BoxTrigger FPSController(Clone) exit");
			// Entering the box trigger sets catInBox and leaving it clears it.
			Assert.False(inside.catInBox);
		});
	}

	[Fact]
	public void ShopAndScienceFurnitureMoveTheirPartsAndACarriedObjectTurnsSeeThrough()
	{
		Fresh.Run(() =>
		{
			Play.Home();
			Play.Litterbox(0, 3);
			Transform belt = Furnish("Checkout").transform.Find("Belt");
			Play.Run("frames 1");
			// The belt texture scrolls 0.5 per second, checked to 4 decimal places.
			Assert.Equal(Time.time * 0.5f, belt.GetComponent<Renderer>().material.mainTextureOffset.y, 4);
			Transform mug = Play.Active("Mug(Clone)")[0].transform;
			Vector3 at = mug.position;
			Play.Run("trigger Belt Mug(Clone) stay");
			// One frame on the belt moves the mug 1.5/60 = 0.025 units along -belt.right.
			Assert.True(at - belt.right * (1.5f / 60f) == mug.position);
			ScienceMachineElectricity coil = Furnish("TeslaCoil").GetComponent<ScienceMachineElectricity>();
			var sparks = new System.Collections.Generic.HashSet<Mesh>();
			for (int i = 0; i < 30; i++)
			{
				Play.Run("frames 1");
				sparks.Add(coil.elecMeshFilter.sharedMesh);
			}
			Assert.Superset(new System.Collections.Generic.HashSet<Mesh>(coil.elecMeshes), sparks);
			// Over 30 frames the coil shows only meshes from elecMeshes, and at least two
			// different ones.
			Assert.True(sparks.Count > 1);
			Transform cam = LevelManager.roomManager.playerCamera.transform;
			// Subtracting the camera's local offset puts the eyes 0.6 units behind the mug along
			// the view.
			Vector3 stand = mug.position - cam.forward * 0.6f - cam.localPosition;	// the mug just in front of the eyes
			// The mug's parent's parent names its room, whose trigger makes that room current
			// before F picks the mug up.
			Play.Run(Play.Place("FPSController(Clone)", stand), "trigger \"Rooms/" + mug.parent.parent.name + "/Trigger\" FPSController(Clone) stay", "key F");
			Renderer look = mug.GetComponent<Renderer>();
			Assert.Equal(("Toon/Transparent", 0.5f), (look.material.shader.name, look.material.color.a));
			Assert.Equal("Toon/Transparent Outline", mug.Find("ObjOutline").GetComponent<Renderer>().material.shader.name);
			Play.Run("key F");
			Assert.Equal("Toon/Basic", look.material.shader.name);
			// Dropping the mug restores the basic shader and removes the MaterialChanger.
			Assert.Null(mug.GetComponent<MaterialChanger>());
		});
	}

	[Fact]
	public void TheBoxIndicatorFollowsTheBoxOnScreen()
	{
		Fresh.Run(() =>
		{
			Play.Boot();
			Play.Tutorial();
			Assert.Contains("label MainHUD/Indicator(Clone): Jump in the box!", Play.KnockTutorial());
			UIIndicator indicator = Play.On<UIIndicator>("Indicator(Clone)");
			foreach (float turn in new[] { 20f, 150f })
			{
				Play.Run("look " + turn + " 0", "frames 10");
				// The box in the player camera's viewport, and the indicator in the UI camera's
				// viewport.
				Vector3 box = indicator.playerCamera.WorldToViewportPoint(indicator.target.position + indicator.offset), shown = indicator.playerUICamera.WorldToViewportPoint(indicator.transform.position);
				bool inView = box.z > 0 && box.x > 0.1f && box.x < 0.9f && box.y > 0.1f && box.y < 0.9f;
				Assert.Equal(turn < 90f, inView);
				// In front of the camera the indicator sits at the box's point clamped to 0.1-0.9:
				// a box at x 0.95 shows at 0.9. Behind it, the indicator goes to the left or right
				// edge.
				if (box.z > 0) Assert.True((new Vector2(Mathf.Clamp(box.x, 0.1f, 0.9f), Mathf.Clamp(box.y, 0.1f, 0.9f)) - new Vector2(shown.x, shown.y)).magnitude < 1e-4f);
				else Assert.Contains(Math.Round(shown.x, 3), new[] { 0.1, 0.9 });
				// The arrow is unrotated only while the box is in view.
				Assert.Equal(inView, indicator.arrowSprite.eulerAngles.z == 0f);
			}
		});
	}
}
