/*
 * Builds a whole level in the scene. Generate runs as a coroutine: it seeds the random generator,
 * splits the building rectangle into room rectangles with a squarified treemap, and marks every
 * room outline as 1 cells in a grid of lattice points. It then opens windows in outer walls and
 * doors in shared walls by zeroing grid cells, sizes the floor and ceiling, and turns the
 * remaining 1 cells into wall, corner, T and cross pieces. Next it fills each room with furniture
 * and objects, yielding at least one frame per room. Room index is the shared key: roomData, the
 * children of the Rooms object, LevelManager.adjRooms, roomRendererDicts and roomTransforms all
 * line up by it. Afterwards it counts physics objects to set up the game mode, places the spawn
 * object and, on the first building or in a demo build, fills the upgrade and power-up pools.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public partial class BuildingGenerator : MonoBehaviour
{
    /// <summary>
    /// Building in use for this run. Generate replaces it with either the current progression entry
    /// or a forced building, then reads sizes, rooms, wall prefabs and textures from it.
    /// </summary>
    public Building buildingData;

    public UpgradeList upgradeList;

    public PowerUpList powerUpList;

    private List<Room> buildingTree = new List<Room>();

    /// <summary>
    /// One box per room, in the order left by the shuffle in Generate, which becomes the room index
    /// everywhere else. Each box carries its float rectangle, its rounded cell rectangle, its door
    /// budget and its occupiedBounds.
    /// </summary>
    private List<TreemapBox> roomData = new List<TreemapBox>();

    /// <summary>
    /// Shared starting row for Squarify. Squarify only ever copies it before adding to it, so it
    /// stays empty.
    /// </summary>
    private List<TreemapBox> emptyList = new List<TreemapBox>();

    /// <summary>
    /// Grid of (width+1) by (height+1) lattice points. A cell is 1 where a room outline runs and 0
    /// for open floor and for window and door gaps. BuildWalls turns the 1 cells into wall pieces.
    /// </summary>
    private int[,] buildingArray;

    /// <summary>
    /// Corner index 0 to 3 into the corner tables of PlaceFurniturePiece. PlaceFurniture seeds it
    /// for each room, and each wall piece that is placed moves it on, so successive pieces start in
    /// different corners.
    /// </summary>
    private int cor;

    /// <summary>
    /// Prefabs indexed by the type passed to PlaceWall: 0 wall, 1 corner, 2 T corner, 3 cross, 4
    /// door frame, 5 door, 6 window. The array built in Generate has to keep this order.
    /// </summary>
    private GameObject[] walls;

    /// <summary>
    /// Prefab for each room's trigger volume. It needs a BoxCollider and an EnterRoom component.
    /// </summary>
    public GameObject roomSpace;

    /// <summary>
    /// Prefab set on the spawn room's first furniture surface. Its Renderer height decides how far
    /// above the surface it sits.
    /// </summary>
    public GameObject spawnObj;

    /// <summary>
    /// Scene object that gets the same quad mesh as the floor. It needs a MeshFilter and a
    /// BoxCollider.
    /// </summary>
    public GameObject ceiling;

    /// <summary>
    /// Shared materials whose main textures are swapped for each building, so every renderer that
    /// uses them changes together.
    /// </summary>
    public Material floorMat;

    public Material ceilingMat;

    public Material wallMat;

    /// <summary>
    /// Extra yaw in degrees added to every door leaf. Doors in horizontal walls get 90 on top of
    /// it.
    /// </summary>
    public float doorAng;

    /// <summary>
    /// Root containers made in Awake: wall pieces go under Walls, door leaves under Doors, and one
    /// child per room under Rooms.
    /// </summary>
    private GameObject wallsObj;

    private GameObject doorsObj;

    private GameObject roomsObj;

    /// <summary>
    /// Box of the last room flagged spawnHere. The content loop compares against it by reference to
    /// find spawnRoomInd.
    /// </summary>
    [HideInInspector]
    public TreemapBox spawnTB;

    /// <summary>
    /// Index of spawnTB in roomData. It is set only when a box matches spawnTB.
    /// </summary>
    private int spawnRoomInd;

    /// <summary>
    /// Room index chosen for the key, or -1 when the building has no key.
    /// </summary>
    private int keyRoom;

    private bool keyPlaced;

    /// <summary>
    /// Busy flags for the steps of Generate. Generate waits a frame at a time while a flag is true,
    /// and the step clears it when done.
    /// </summary>
    private bool placingFurns;

    private bool placingObjs;

    private bool placingWalls;

    /// <summary>
    /// Furniture flagged static. It is batched together with the walls once all rooms are filled.
    /// </summary>
    private List<GameObject> staticFurns = new List<GameObject>();

    /// <summary>
    /// Debug toggles. showMap draws the 2D plan in OnGUI and is flipped with M in the editor or in
    /// debug builds; showBounds draws the building bounds and occupied boxes as lines.
    /// </summary>
    [Header("= Debug =")]
    public bool showMap;

    public bool show2DRects;

    public bool showBounds;

    /// <summary>
    /// Last footprint PlaceFurniturePiece tried when it moved a wall piece; the debug map draws it.
    /// </summary>
    private Rect testRect = new Rect(0f, 0f, 0f, 0f);

    private List<Rect> debugRects = new List<Rect>();

    private List<TreemapBox> debugTreemaps = new List<TreemapBox>();

    /// <summary>
    /// Buildings that LevelManager.forceLevel can pick by index. The ToString of each entry names
    /// its resource under Buildings.
    /// </summary>
    public List<BuildingType> buildingList2 = new List<BuildingType>();

    /// <summary>
    /// Creates the three root containers before Generate parents anything to them. The map starts
    /// off whatever the inspector says.
    /// </summary>
    public void Awake()
    {
        wallsObj = new GameObject("Walls");
        roomsObj = new GameObject("Rooms");
        doorsObj = new GameObject("Doors");
        showMap = false;
    }

    /// <summary>
    /// In the editor and in debug builds, M toggles the map and R logs the seeds needed to rebuild
    /// this layout.
    /// </summary>
    public void Update()
    {
        if (Application.isEditor || Debug.isDebugBuild)
        {
            if (Input.GetKeyDown(KeyCode.M))
            {
                showMap = !showMap;
            }
            if (Input.GetKeyDown(KeyCode.R))
            {
                Debug.Log("startSeed: " + LevelManager.startSeed + ", Seed: " + Random.seed + ", actualSeed: " + LevelManager.actualSeed);
            }
        }
    }

    /// <summary>
    /// Coroutine that builds the entire level. It yields while each room is filled and calls
    /// roomManager.PreInitialize only at the very end, so it has to run through StartCoroutine and
    /// be allowed to finish.
    /// </summary>
    public virtual IEnumerator Generate()
    {
        // The seed repeats with the length of the progression: startSeed times (completedBuildings
        // mod count, plus 1). With startSeed 1000, five completed buildings and three entries, 5
        // mod 3 = 2, so the seed is 3000, the same as after two buildings.
        Random.seed = LevelManager.startSeed*(LevelManager.completedBuildings%LevelManager.currProg.Count+1);
        LevelManager.actualSeed = Random.seed;
        Debug.Log("Seed: "+Random.seed);
        // hasKey is read from the progression entry before buildingData may be swapped for a
        // forced building. It is then copied onto whichever building is used.
        var bHasKey = LevelManager.currProg[LevelManager.progInd].hasKey;
        // A forceLevel of -1, or one at or past the end of the list, falls back to the progression
        // entry.
        if(LevelManager.forceLevel != -1 && LevelManager.forceLevel < buildingList2.Count)
        {
            var buildingPath = "Buildings/" + buildingList2[LevelManager.forceLevel].ToString();
            buildingData = LevelManager.roomManager.CreateBuilding(Resources.Load(buildingPath) as Building);
        }
        else
            buildingData = LevelManager.currProg[LevelManager.progInd];
        buildingData.hasKey = bHasKey;
        LevelManager.currBuilding = buildingData;
        // The order here fixes the type numbers that PlaceWall takes.
        walls = new[]
        {
            buildingData.wallObjs.wall1,
            buildingData.wallObjs.corner1,
            buildingData.wallObjs.cornerT1,
            buildingData.wallObjs.cornerX1,
            buildingData.wallObjs.doorFrame,
            buildingData.wallObjs.door,
            buildingData.wallObjs.window
        };
        // The bounds cover the footprint plus one unit in each direction, from the floor to twice
        // wallY. With width 40, height 30 and wallY 2 the centre is (20, 2, 15) and the size is
        // (41, 5, 31).
        LevelManager.currBuildingBounds = new Bounds(new Vector3((buildingData.width * 1f / 2), buildingData.wallObjs.wallY, (buildingData.height * 1f / 2)), new Vector3(buildingData.width + 1, (buildingData.wallObjs.wallY * 2) + 1, buildingData.height + 1));
        if (showBounds)
            DrawBounds(LevelManager.currBuildingBounds, Color.yellow, 10);
        // Per-building lists are cleared so that their indices restart at room 0.
        LevelManager.roomTransforms.Clear();
        LevelManager.roomsActive.Clear();
        roomData.Clear();
        // One cell per lattice point, so the indices run from 0 to width and from 0 to height
        // inclusive.
        var grid = Array.CreateInstance(typeof (int), buildingData.width + 1, buildingData.height + 1);
        buildingArray = (int[,]) grid;
        for (var ay = 0; ay <= buildingData.height; ay++)
            for (var ax = 0; ax <= buildingData.width; ax++)
                buildingArray[ax, ay] = 0;

        // A preset method of setting room areas.
        for (var i = 0; i < buildingData.rooms.Count; i++)
        {
            // Each room's target area is a percentage of the footprint: 25 in roomAreas on a 40 by
            // 30 building gives 300. roomAreas needs an entry for each room. Areas that sum past
            // 100 overflow the footprint and are cut back by the clamps below.
            roomData.Add(new TreemapBox(0, 0, 0, 0,
                (buildingData.roomAreas[i] * 1f / 100 * ((buildingData.width) * (buildingData.height))),
                buildingData.rooms[i]));
            // If several rooms are flagged, the last one wins.
            if (buildingData.rooms[i].spawnHere)
                spawnTB = roomData[roomData.Count - 1];
        }

        // The root box covers the full footprint that the treemap subdivides.
        var root = new TreemapBox(0, 0, buildingData.width, buildingData.height, buildingData.width * buildingData.height, null);

        // Creating Room Rectangles
        roomData = ShuffleList(roomData);
        // Shuffling first randomises where each room lands. Squarify then sets dimensions on the
        // same box objects that roomData holds.
        Squarify(roomData, emptyList, root);
        // Each box is clamped to the footprint, rounded to whole cells, outlined in buildingArray
        // and given a scene object. Its loop index becomes its room index.
        for (var rmI = 0; rmI < roomData.Count; rmI++)
        {
            var rm = roomData[rmI];
            rm.x = Mathf.Max(0, rm.x);
            rm.xMax = Mathf.Min(rm.xMax, buildingData.width);
            rm.y = Mathf.Max(0, rm.y);
            rm.yMax = Mathf.Min(rm.yMax, buildingData.height);
            rm.SetDimensions(rm.x, rm.y, rm.xMax - rm.x, rm.yMax - rm.y);
            // After rounding, the R fields hold whole cell coordinates, and all later grid work
            // uses them.
            rm.RoundDimensions();
            // Writes the outline. Neighbouring rooms share an edge line, so a shared wall is a
            // single run of 1 cells.
            for (var rx = rm.xR; rx <= rm.xMaxR; rx++)
            {
                buildingArray[rx, rm.yR] = 1;
                buildingArray[rx, rm.yMaxR] = 1;
            }
            for (var ry = rm.yR; ry <= rm.yMaxR; ry++)
            {
                buildingArray[rm.xR, ry] = 1;
                buildingArray[rm.xMaxR, ry] = 1;
            }
            // Child order matters: 0 is Furniture Objects, 1 is Physics Objects and 2 is Trigger.
            // Spawn placement later reads children 0 and 2 by index.
            var go = new GameObject(rm.boxName);
            var goFurn = new GameObject("Furniture Objects");
            var goPhys = new GameObject("Physics Objects");
            goFurn.transform.parent = go.transform;
            goPhys.transform.parent = go.transform;

            // Rooms are parented in order, so this object is child rmI of Rooms, matching the
            // roomData index that doors and furniture use.
            go.transform.parent = roomsObj.transform;
            // Grid y maps to world -z, so the trigger sits at the room centre with z negated,
            // halfway up the walls.
            GameObject rS = (GameObject) Instantiate(roomSpace, new Vector3(rm.center.x, buildingData.wallObjs.wallY, -rm.center.y), Quaternion.identity);
            rS.name = "Trigger";
            rS.transform.parent = go.transform;
            ((BoxCollider)rS.GetComponent(typeof(BoxCollider))).size = new Vector3((float) (rm.widthR - 1), (float) (buildingData.wallObjs.wallY * 2), (float) (rm.heightR - 1));
            ((EnterRoom)rS.GetComponent(typeof(EnterRoom))).Init(rm.boxName, rmI);
        }

        // Making Doors
        LevelManager.adjRooms.Clear();
        // One adjacency list per room, filled in both directions as doors are cut.
        for (var adRm = 0; adRm < roomData.Count; adRm++)
            LevelManager.adjRooms.Add(new List<int>());
        // For each room: pick window spots on the outer walls it touches, find neighbours that
        // share a long enough unbroken wall, then cut doors into those walls. Rooms are handled in
        // index order, and gaps cut for one room are seen by the rooms after it.
        for (var tb = 0; tb < roomData.Count; tb++)
        {
            var box1 = roomData[tb];
            var randPos = new int();
            var debugStr = string.Empty;
            TreemapBox box2 = null;
            List<int> adjRoomInds = new List<int>();
            List<Vector2> adjRoomPts = new List<Vector2>();
            List<Vector2> windowPts = new List<Vector2>();
            List<int> windowRot = new List<int>();
            var p = new int();

            // Leftmost wall.
            if (box1.xR == 0)
            {
                // Each outer wall the room touches adds a pair of end points and one rotation.
                // Pair k sits at indices 2k and 2k+1 and uses windowRot[k].
                windowPts.Add(new Vector2(box1.xR, box1.yR));
                windowPts.Add(new Vector2(box1.xR, box1.yMaxR));
                windowRot.Add(0);
            }
            // Bottom wall.
            if (box1.yR == 0)
            {
                windowPts.Add(new Vector2(box1.xR, box1.yR));
                windowPts.Add(new Vector2(box1.xMaxR, box1.yR));
                windowRot.Add(90);
            }
            // Rightmost wall.
            if (box1.xMaxR == buildingData.width)
            {
                windowPts.Add(new Vector2(box1.xMaxR, box1.yR));
                windowPts.Add(new Vector2(box1.xMaxR, box1.yMaxR));
                windowRot.Add(-180);
            }
            // Top wall.
            if (box1.yMaxR == buildingData.height)
            {
                windowPts.Add(new Vector2(box1.xR, box1.yMaxR));
                windowPts.Add(new Vector2(box1.xMaxR, box1.yMaxR));
                windowRot.Add(-90);
            }

            // A run is split into slots of windowSpaceNeeded cells, with one window per whole
            // slot. A partial slot at the end gets none.
            for (var wi = 0; wi < windowPts.Count / 2; wi++)
            {
                var wPt1 = windowPts[wi*2];
                var wPt2 = windowPts[(wi*2)+1];
                var segLen = new int();
                var segSegLen = (int) buildingData.windowSpaceNeeded;
                var numWind = 0;
                var windBounds = new Bounds();
                GameObject placedWindow = null;
                if(wPt1.x == wPt2.x)
                {
                    segLen = (int) Mathf.Abs(wPt1.y - wPt2.y);
                    // Both operands are int, so this counts whole slots: a 30-cell run with
                    // windowSpaceNeeded 10 gives 3.
                    numWind = (int) Mathf.Floor(segLen/segSegLen);
                    for(var wV = 1; wV <= numWind; wV++)
                    {
                        // The start falls inside slot wV, at least one cell after the slot start
                        // and with room for the window before the slot end. The bounds are floats,
                        // so the upper bound can be drawn before truncation. For a run starting at
                        // 0, slot size 10 and windowLength 4, slot 1 draws from 1 to 5 and slot 2
                        // from 11 to 15.
                        randPos = (int) Random.Range(
                            Mathf.Min(wPt1.y,wPt2.y) + ((wV-1) * segSegLen) + 1,
                            Mathf.Min(wPt1.y,wPt2.y) + (wV * segSegLen) - (buildingData.windowLength+1)
                        );
                        // Only the inner cells are opened. With windowLength 4 and randPos 3,
                        // cells 4 and 5 become 0, while 3 and 6 stay wall to frame the opening.
                        for(p = 1; p < buildingData.windowLength-1; p++)
                            buildingArray[(int) wPt1.x, (int) (randPos + p)] = 0;
                        // The window piece is centred on the gap at randPos + (windowLength-1)/2,
                        // which is 4.5 in the same example.
                        placedWindow = PlaceWall(6, new Vector2(wPt1.x, randPos + (((buildingData.windowLength-1) * 1f))/2), windowRot[wi]);
                        windBounds = placedWindow.transform.GetChild(0).GetComponent<BoxCollider>().bounds;
                        // The window's collider box is stored in room space, with grid y as +z, so
                        // furniture keeps clear of it.
                        box1.occupiedBounds.Add(new Bounds(new Vector3(wPt1.x, windBounds.center.y, randPos + (((buildingData.windowLength-1) * 1f))/2), windBounds.size));
                    }
                }
                else if (wPt1.y == wPt2.y)
                {
                    // Same steps as the vertical case, with x and y swapped.
                    segLen = (int) Mathf.Abs(wPt1.x - wPt2.x);
                    numWind = (int) Mathf.Floor(segLen/segSegLen);
                    for(var wH = 1; wH <= numWind; wH++)
                    {
                        randPos = (int) Random.Range(
                            Mathf.Min(wPt1.x,wPt2.x) + ((wH-1) * segSegLen) + 1,
                            Mathf.Min(wPt1.x,wPt2.x) + (wH * segSegLen) - (buildingData.windowLength+1)
                        );
                        for(p = 1; p < buildingData.windowLength-1; p++)
                            buildingArray[(int) (randPos + p), (int) wPt1.y] = 0;
                        placedWindow = PlaceWall(6, new Vector2(randPos + (((buildingData.windowLength-1) * 1f))/2, wPt1.y), windowRot[wi]);
                        windBounds = placedWindow.transform.GetChild(0).GetComponent<BoxCollider>().bounds;
                        box1.occupiedBounds.Add(new Bounds(new Vector3(randPos + (((buildingData.windowLength-1) * 1f))/2, windBounds.center.y, wPt1.y), windBounds.size));
                    }
                }
            }

            // Compare with every other room. Each of the four tests matches one side where box2
            // touches box1 with overlapping spans, and the shared stretch of wall runs from point1
            // to point2.
            for (var tb2 = 0; tb2 < roomData.Count; tb2++)
                if (tb2 != tb)
                {
                    var door = false;
                    Vector2 point1 = new Vector2();
                    Vector2 point2 = new Vector2();
                    box2 = roomData[tb2];

                    // Example: box1 spans x 0 to 10 and y 0 to 15, and box2 spans x 10 to 25 and y
                    // 5 to 30. They share x = 10, which gives points (10, 5) and (10, 15), a wall
                    // 10 cells long.
                    if (box1.xMaxR == box2.xR && box1.yR < box2.yMaxR && box1.yMaxR > box2.yR)
                    {
                        point1 = new Vector2(box1.xMaxR,Mathf.Max(box1.yR, box2.yR));
                        point2 = new Vector2(box1.xMaxR,Mathf.Min(box1.yMaxR, box2.yMaxR));
                    } else if (box1.yMaxR == box2.yR && box1.xR < box2.xMaxR && box1.xMaxR > box2.xR)
                    {
                        point1 = new Vector2(Mathf.Max(box1.xR, box2.xR), box1.yMaxR);
                        point2 = new Vector2(Mathf.Min(box1.xMaxR, box2.xMaxR), box1.yMaxR);
                    } else if (box1.xR == box2.xMaxR && box1.yR < box2.yMaxR && box1.yMaxR > box2.yR)
                    {
                        point1 = new Vector2(box1.xR,Mathf.Max(box1.yR, box2.yR));
                        point2 = new Vector2(box1.xR,Mathf.Min(box1.yMaxR, box2.yMaxR));
                    } else if (box1.yR == box2.yMaxR && box1.xR < box2.xMaxR && box1.xMaxR > box2.xR)
                    {
                        point1 = new Vector2(Mathf.Max(box1.xR, box2.xR), box1.yR);
                        point2 = new Vector2(Mathf.Min(box1.xMaxR, box2.xMaxR), box1.yR);
                    }

                    // With no match both points stay at zero, so the distance test rejects rooms
                    // that do not touch. A shared wall also has to be at least doorLength + 2
                    // long.
                    if (Vector2.Distance(point1, point2) >= (buildingData.doorLength+2))
                    {
                        door = true;
                        // Any 0 cell on the shared wall vetoes the door. If this pair already got
                        // a door while the other room was processed, its opened cells show up
                        // here, so each pair gets at most one door.
                        if (point1.x == point2.x)
                            for (p = ((int) Mathf.Min(point1.y,point2.y)); p <= Mathf.Max(point1.y, point2.y); p++)
                            {
                                if (buildingArray[((int) point1.x),p] == 0)
                                {
                                    door = false;
                                }
                            }
                        else if (point1.y == point2.y)
                            for (p = ((int) Mathf.Min(point1.x,point2.x)); p <= Mathf.Max(point1.x, point2.x); p++)
                            {
                                if (buildingArray[p,((int) point1.y)] == 0)
                                {
                                    door = false;
                                }
                            }

                        if (door == true)
                        {
                            adjRoomInds.Add(tb2);
                            adjRoomPts.Add(point1);
                            adjRoomPts.Add(point2);
                        }
                    }
                }

            // DOORS
            for (var ar = 0; ar < adjRoomInds.Count; ar++)
            {
                // A door is cut to each neighbour found above only while both rooms still have
                // door budget. Each door uses up one from each room.
                var adjBox = roomData[adjRoomInds[ar]];
                var pt1 = adjRoomPts[(ar*2)];
                var pt2 = adjRoomPts[(ar*2) + 1];
                GameObject newDoor = null;
                if (box1.maxNumDoors > 0 && roomData[adjRoomInds[ar]].maxNumDoors > 0)
                    if (pt1.x == pt2.x)
                    {
                        // The door start is drawn so the gap stays clear of the ends of the shared
                        // wall. As with windows, cells randPos+1 to randPos+doorLength-2 are
                        // opened. With a wall from y 5 to 15 and doorLength 4, randPos comes from
                        // 6 to 10, and the frame centre is randPos + 1.5.
                        randPos = (int) Random.Range(Mathf.Min(pt1.y, pt2.y) + 1,
                            Mathf.Max(pt1.y, pt2.y) - (buildingData.doorLength + 1));
                        for (p = 1; p < buildingData.doorLength-1; p++)
                                buildingArray[((int) pt1.x), randPos + p] = 0;
                        box1.maxNumDoors = box1.maxNumDoors - 1;
                        roomData[adjRoomInds[ar]].maxNumDoors = roomData[adjRoomInds[ar]].maxNumDoors - 1;
                        // Frame pieces use rotation 0 on vertical walls and 90 on horizontal
                        // walls.
                        PlaceWall(4, new Vector2(pt1.x, randPos + (((buildingData.doorLength-1) * 1f))/2), 0);
                        if(buildingData.placeDoors)
                        {
                            // The door leaf is linked to both rooms through their Rooms children,
                            // which share the roomData indices.
                            newDoor = (GameObject) Instantiate(buildingData.wallObjs.door, new Vector3(pt1.x, buildingData.wallObjs.wallY, -(randPos + .5f)), Quaternion.Euler(-90, doorAng, 0));
                            newDoor.transform.parent = doorsObj.transform;
                            ((DoorControl)newDoor.GetComponent(typeof(DoorControl))).connectedRooms.Add(roomsObj.transform.GetChild(tb));
                            ((DoorControl)newDoor.GetComponent(typeof(DoorControl))).connectedRooms.Add(roomsObj.transform.GetChild(adjRoomInds[ar]));
                        }
                        // The same box goes into both rooms. It is centred on the wall line and 9
                        // units deep across it, so furniture on either side stays out of the
                        // doorway.
                        box1.occupiedBounds.Add(new Bounds(new Vector3(pt1.x, buildingData.wallObjs.wallY, randPos + (((buildingData.doorLength-1) * 1f))/2), new Vector3(9, buildingData.wallObjs.wallY * 2, buildingData.doorLength-1)));
                        roomData[adjRoomInds[ar]].occupiedBounds.Add(new Bounds(new Vector3(pt1.x, buildingData.wallObjs.wallY, randPos + (((buildingData.doorLength-1) * 1f))/2), new Vector3(9, buildingData.wallObjs.wallY * 2, buildingData.doorLength-1)));
                        // Adjacency is recorded both ways at once, so adjRooms[a] holds b exactly
                        // when adjRooms[b] holds a.
                        LevelManager.adjRooms[tb].Add(adjRoomInds[ar]);
                        LevelManager.adjRooms[adjRoomInds[ar]].Add(tb);
                    }
                    else if (pt1.y == pt2.y)
                    {
                        // Horizontal-wall version of the same steps, with x and y swapped.
                        randPos = (int) Random.Range(Mathf.Min(pt1.x, pt2.x) + 1,
                            Mathf.Max(pt1.x, pt2.x) - (buildingData.doorLength + 1));
                        for (p = 1; p < buildingData.doorLength-1; p++)
                                buildingArray[randPos + p, (int) pt1.y] = 0;
                        box1.maxNumDoors = box1.maxNumDoors - 1;
                        roomData[adjRoomInds[ar]].maxNumDoors = roomData[adjRoomInds[ar]].maxNumDoors - 1;
                        PlaceWall(4, new Vector2(randPos + (((buildingData.doorLength-1) * 1f))/2, pt1.y), 90);
                        if(buildingData.placeDoors)
                        {
                            newDoor = (GameObject) Instantiate(buildingData.wallObjs.door, new Vector3(randPos + 4.5f, buildingData.wallObjs.wallY, -pt1.y), Quaternion.Euler(-90, 90 + doorAng, 0));
                            newDoor.transform.parent = doorsObj.transform;
                            ((DoorControl)newDoor.GetComponent(typeof(DoorControl))).connectedRooms.Add(roomsObj.transform.GetChild(tb));
                            ((DoorControl)newDoor.GetComponent(typeof(DoorControl))).connectedRooms.Add(roomsObj.transform.GetChild(adjRoomInds[ar]));
                        }
                        box1.occupiedBounds.Add(new Bounds(new Vector3(randPos + (((buildingData.doorLength-1) * 1f))/2, buildingData.wallObjs.wallY, pt1.y), new Vector3(buildingData.doorLength-1, buildingData.wallObjs.wallY*2, 9)));
                        roomData[adjRoomInds[ar]].occupiedBounds.Add(new Bounds(new Vector3(randPos + (((buildingData.doorLength-1) * 1f))/2, buildingData.wallObjs.wallY, pt1.y), new Vector3(buildingData.doorLength-1, buildingData.wallObjs.wallY*2, 9)));
                        LevelManager.adjRooms[tb].Add(adjRoomInds[ar]);
                        LevelManager.adjRooms[adjRoomInds[ar]].Add(tb);
                    }
            }

        }

        RenderSettings.skybox = buildingData.skybox;
        // The background sits at the building centre just below the floor, with z negated like
        // every grid position.
        Instantiate(buildingData.backgroundObj, new Vector3(((buildingData.width)*1f)/2,-.3f, -((buildingData.height)*1f)/2), Quaternion.Euler(-90, 0, 0));
        // OUTPUT
        var m = new Mesh();
        m.name = "CeilFloorPlane";
        // A single quad centred on its own origin, 0.35 wider than the footprint on each side.
        // Floor and ceiling share it.
        m.vertices = new[] {
            new Vector3(-(buildingData.width+.7f)/2, -(buildingData.height+.7f)/2, 0),
            new Vector3((buildingData.width+.7f)/2, -(buildingData.height+.7f)/2, 0),
            new Vector3((buildingData.width+.7f)/2, (buildingData.height+.7f)/2, 0),
            new Vector3(-(buildingData.width+.7f)/2, (buildingData.height+.7f)/2, 0)
        };
        m.uv = new[] {
            new Vector2 (0, 0),
            new Vector2 (0, 1),
            new Vector2(1, 1),
            new Vector2 (1, 0)
        };
        // Two triangles cover the four corners.
        m.triangles = new[] {0, 1, 2, 0, 2, 3};
        m.RecalculateNormals();
        ((MeshFilter) gameObject.GetComponent(typeof(MeshFilter))).mesh = m;
        ((MeshFilter) ceiling.GetComponent(typeof(MeshFilter))).mesh = m;
        // Positions are shifted by half the footprint, with z negated, so the origin-centred quad
        // covers grid (0, 0) to (width, height). The shift is added to the current position, so
        // that match holds only when both objects start at 0 in x and z.
        var floorPos = gameObject.transform.position;
        floorPos.x = floorPos.x + ((buildingData.width*1f)/2);
        floorPos.z = floorPos.z - ((buildingData.height*1f)/2);
        gameObject.transform.position = floorPos;
        var ceilPos = ceiling.transform.position;
        ceilPos.x = ceilPos.x + ((buildingData.width*1f)/2);
        ceilPos.z = ceilPos.z - ((buildingData.height*1f)/2);
        ceiling.transform.position = ceilPos;
        // Colliders are sized to the quad. The quad's second axis is local y, which is why height
        // sets size y.
        var floorCol = (BoxCollider) gameObject.GetComponent(typeof(BoxCollider));
        var floorSize = floorCol.size;
        floorSize.x = buildingData.width+.7f;
        floorSize.y = buildingData.height+.7f;
        floorCol.size = floorSize;
        var ceilCol = (BoxCollider) ceiling.GetComponent(typeof(BoxCollider));
        var ceilSize = ceilCol.size;
        ceilSize.x = buildingData.width+.7f;
        ceilSize.y = buildingData.height+.7f;
        ceilCol.size = ceilSize;
        // The ceiling is raised to the top of the walls, twice wallY.
        ceilPos = ceiling.transform.position;
        ceilPos.y = buildingData.wallObjs.wallY * 2;
        ceiling.transform.position = ceilPos;

        // Adding Textures
        floorMat.mainTexture = buildingData.floorTex;
        // These materials are shared, so the new textures show on every renderer that uses them.
        ceilingMat.mainTexture = buildingData.ceilingTex;
        // One wall texture is chosen at random for each building.
        var randTex = buildingData.wallTexs[Random.Range(0, buildingData.wallTexs.Count)];
        wallMat.mainTexture = randTex;
        // The ambient colour comes from pixel (0,0) of the chosen texture, turned into an HSBColor
        // with s and b overridden. GetPixel needs the texture to be readable.
        RenderSettings.ambientLight = HSBColor.ToColor(new HSBColor(randTex.GetPixel(0,0)){ s= 0.27450980f, b=1});

        // Make Level Walls
        placingWalls = true;
        // Walls are built from the grid only after every window and door gap has been cut. They
        // are then combined for static batching under Walls.
        BuildWalls();
        StaticBatchingUtility.Combine(wallsObj);

        // Generating Level Contents
        keyRoom = !buildingData.hasKey ? -1 : Random.Range(0, roomData.Count);
        LevelManager.roomRendererDicts.Clear();
        // Rooms are filled one at a time in index order. Each step waits on its busy flag, and
        // each room adds one extra frame to spread the work.
        for (var i = 0; i < roomData.Count; i++)
        {
            var rm = roomData[i];
            var keyFurn = -1;
            // A reference comparison finds the spawn room's index.
            if(rm == spawnTB)
                spawnRoomInd = i;
            // The renderer dictionary for room i has to exist before PlaceFurniture registers
            // renderers under index i.
            LevelManager.roomRendererDicts.Add(new Dictionary<int, List<Renderer>>());
            placingFurns = true;
            PlaceFurniture(rm, i);
            while (placingFurns == true)
                yield return null;
            // keyFurn tells PlaceObjs about the key: -1 for rooms without it, 1 when the key room
            // is also the spawn room, 0 otherwise.
            if (buildingData.hasKey && !keyPlaced && i == keyRoom)
            {
                if (i == spawnRoomInd)
                    keyFurn = 1;
                else
                    keyFurn = 0;
            }
            placingObjs = true;
            StartCoroutine(PlaceObjs(i, keyFurn));
            while (placingObjs == true)
                yield return null;
            // Appended in room order, so these lists share roomData's indices.
            LevelManager.roomTransforms.Add(roomsObj.transform.GetChild(i));
            LevelManager.roomsActive.Add(true);
            yield return null;
        }

        // Static furniture is batched with Walls as the root.
        StaticBatchingUtility.Combine(staticFurns.ToArray(), wallsObj);

        // Generate Game Mode Of The Level.
        GenerateGameMode();

        // Generate Spawn Object.
        var spwnSurf = roomsObj.transform.GetChild(spawnRoomInd).GetChild(0).GetChild(0).Find("PhysObjSurface").gameObject;
        // Spawn placement relies on the room hierarchy. The first piece under Furniture Objects
        // has to hold a PhysObjSurface, and child 2, the Trigger, marks the room centre.
        var roomCenter = roomsObj.transform.GetChild(spawnRoomInd).GetChild(2).position;
        Collider spawnObjColl = spwnSurf.GetComponent(typeof(Collider)) as Collider;
        Renderer spawnObjRend = spawnObj.GetComponent(typeof(Renderer)) as Renderer;
        // The spawn object rests at the surface collider's centre, raised by half its own renderer
        // height.
        LevelManager.spawnObj = (GameObject)Instantiate(spawnObj, new Vector3(spawnObjColl.bounds.center.x, spawnObjColl.bounds.center.y + spawnObjRend.bounds.size.y/2, spawnObjColl.bounds.center.z), Quaternion.identity);
        // It looks toward the room centre at its own height, so it turns without tilting.
        LevelManager.spawnObj.transform.LookAt(new Vector3(roomCenter.x, LevelManager.spawnObj.transform.position.y, roomCenter.z), Vector3.up);

        // Create The Upgrade Pool
        if (LevelManager.completedBuildings == 0 || LevelManager.demoBuild)
        {
            // Pools are built only for the first building or in a demo build, so later buildings
            // keep drawing from the same shuffled pools.
            GenerateUpgradePool();
            GeneratePowerUpPool();
        }

        // Frees assets that are no longer referenced, then hands over to roomManager.
        Resources.UnloadUnusedAssets();
        Debug.Log("Building generation is complete!");
        LevelManager.roomManager.PreInitialize();
    }

    /// <summary>
    /// Fills the common and rare upgrade pools from upgradeList and shuffles them. A prefab without
    /// its own Collectible counts as a group: each of its direct children needs a Collectible, and
    /// the group is left out when any child is temporal. A prefab with a Collectible is left out
    /// only in litterbox mode, and only when it is temporal.
    /// </summary>
    public virtual void GenerateUpgradePool()
    {
        LevelManager.upgradePoolCommon = new List<GameObject>();
        LevelManager.upgradePoolRare = new List<GameObject>();
        var isTemporal = false;
        foreach (GameObject go in upgradeList.commonUpgrades)
            if (go.GetComponent(typeof(Collectible)) == null)
            {
                isTemporal = false;
                foreach (Transform t in go.transform)
                    if (((Collectible)t.gameObject.GetComponent(typeof(Collectible))).isTemporal == true)
                        isTemporal = true;
                if (isTemporal == false)
                {
                    LevelManager.upgradePoolCommon.Add(go);
                }
            }
            else if (LevelManager.isLitterbox == false || ((Collectible)go.GetComponent(typeof(Collectible))).isTemporal == false)
                LevelManager.upgradePoolCommon.Add(go);
        // Rare upgrades follow the same rules as common ones.
        foreach (GameObject go in upgradeList.rareUpgrades)
            if (go.GetComponent(typeof(Collectible)) == null)
            {
                isTemporal = false;
                foreach (Transform t in go.transform)
                    if (((Collectible)t.gameObject.GetComponent(typeof(Collectible))).isTemporal == true)
                        isTemporal = true;
                if (isTemporal == false)
                {
                    LevelManager.upgradePoolRare.Add(go);
                }
            }
            else if (LevelManager.isLitterbox == false ||  ((Collectible)go.GetComponent(typeof(Collectible))).isTemporal == false)
                LevelManager.upgradePoolRare.Add(go);

        LevelManager.upgradePoolCommon = ShuffleList(LevelManager.upgradePoolCommon);
        LevelManager.upgradePoolRare = ShuffleList(LevelManager.upgradePoolRare);
    }

    /// <summary>
    /// Copies the power-up list so that shuffling never reorders powerUpList.powerUps itself.
    /// </summary>
    public virtual void GeneratePowerUpPool()
    {
        LevelManager.powerUpPool = new List<GameObject>(powerUpList.powerUps);
        LevelManager.powerUpPool = ShuffleList(LevelManager.powerUpPool);
    }

    /// <summary>
    /// Fisher-Yates shuffle in place. Slot i swaps with a random slot from i to the end; the int
    /// form of Random.Range excludes Count. It returns the same list, and because it draws from the
    /// seeded Random, a given seed gives the same order.
    /// </summary>
    public virtual List<TreemapBox> ShuffleList(List<TreemapBox> list)
    {
        for (var i = 0; i < (list.Count); i = i + 1)
        {
            var temp = list[i];
            var randInd = Random.Range(i, list.Count);
            list[i] = list[randInd];
            list[randInd] = temp;
        }
        return list;
    }

    /// <summary>
    /// Same shuffle for GameObject lists.
    /// </summary>
    public virtual List<GameObject> ShuffleList(List<GameObject> list)
    {
        for (var i = 0; i < (list.Count); i = i + 1)
        {
            var temp = list[i];
            var randInd = Random.Range(i, list.Count);
            list[i] = list[randInd];
            list[randInd] = temp;
        }
        return list;
    }

    /// <summary>
    /// Squarified treemap. It keeps adding the next child to the current row while that does not
    /// raise the row's worst aspect ratio. Then it lays the row along the shorter side of currBox
    /// and recurses on the strip that is left. With no children left it lays out the remaining row.
    /// It copies lists rather than changing them, but it sets dimensions on the boxes.
    /// </summary>
    public virtual void Squarify(List<TreemapBox> children, List<TreemapBox> row, TreemapBox currBox)
    {
        // length is the shorter side, the side that a row is laid along.
        var length = (int) (Mathf.Min(currBox.width, currBox.height));
        var tempRow = new List<TreemapBox>(row);
        var outBox = new TreemapBox(0, 0, 0, 0, 0, null);
        if (children.Count == 0)
            LayoutRow(row, currBox);
        else
        {
            tempRow.Add(children[0]);
            // The empty row's ratio is built from a zero area sum, so the Count test is what
            // admits the first child.
            if (GetHighestRatio(tempRow, length) < GetHighestRatio(row, length) || (row.Count == 0))
                Squarify(children.GetRange(1, children.Count - 1), tempRow, currBox);
            else
            {
                LayoutRow(row, currBox);
                // The row took a column at the low-x end (wide box) or a strip at the low-y end
                // (tall box), and the rest becomes outBox. Example: a 40 by 30 box and a row of
                // area 300 give a column 10 wide, leaving x 10 and width 30.
                if (currBox.width >= currBox.height)
                    outBox.SetDimensions(currBox.x + (SumAreas(row) / currBox.height), currBox.y, currBox.width - (SumAreas(row) / currBox.height), currBox.height);
                else
                    outBox.SetDimensions(currBox.x, currBox.y + (SumAreas(row) / currBox.width), currBox.width, currBox.height - (SumAreas(row) / currBox.width));
                outBox.CalcArea();
                // The new strip starts with an empty row.
                Squarify(children, emptyList, outBox);
            }
        }
    }

    /// <summary>
    /// Worst aspect ratio of the row when laid along a side of this length: the larger of L²·max/S²
    /// and S²/(L²·min), where S is the row's total area. max and min use areas truncated to int,
    /// but the sum is exact. Example: L 30 with areas 300 and 200 gives S 500, then 900·300/250000
    /// = 1.08 and 250000/(900·200) ≈ 1.39, so the result is 1.39.
    /// </summary>
    public virtual float GetHighestRatio(List<TreemapBox> row, float length)
    {
        var areaList = new List<int>();
        var leftMax = new float();
        var leftMin = new float();
        var sumArea = 0f;
        foreach (TreemapBox tb in row)
        {
            areaList.Add((int) (tb.area));
            sumArea += tb.area;
        }
        leftMax = Mathf.Max(areaList.ToArray());
        leftMin = Mathf.Min(areaList.ToArray());
        return Mathf.Max(Mathf.Pow(length, 2) * leftMax / Mathf.Pow(sumArea, 2), Mathf.Pow(sumArea, 2) / (Mathf.Pow(length, 2) * leftMin));
    }

    /// <summary>
    /// Places the row's boxes in a strip at box's low corner. For a wide box the strip is a column
    /// SumAreas/height wide, with the boxes stacked along y. Otherwise it is a band SumAreas/width
    /// tall, with the boxes side by side along x. Each box's other side is its area divided by the
    /// strip thickness. Example: height 30 with areas 200 and 100 gives a column 10 wide holding
    /// boxes 20 and 10 tall.
    /// </summary>
    public virtual void LayoutRow(List<TreemapBox> row, TreemapBox box)
    {
        var xPos = box.x;
        var yPos = box.y;
        var xVal = (SumAreas(row) / box.height);
        var yVal = (SumAreas(row) / box.width);
        int i;
        if (box.width >= box.height)
            for (i = 0; i < row.Count; i = i + 1)
            {
                row[i].SetDimensions(xPos, yPos, xVal, row[i].area / xVal);
                yPos += row[i].area / xVal;
            }
        else
            for (i = 0; i < row.Count; i = i + 1)
            {
                row[i].SetDimensions(xPos, yPos, row[i].area / yVal, yVal);
                xPos += row[i].area / yVal;
            }
    }

    /// <summary>
    /// Sums the areas into an int, truncating after each addition: 300.6 then 200.7 gives 300, then
    /// 500.
    /// </summary>
    public virtual int SumAreas(List<TreemapBox> list)
    {
        var sum = 0;
        for (var i = 0; i < list.Count; i = i + 1)
            sum = (int) (sum + list[i].area);
        return sum;
    }

    /// <summary>
    /// Turns each 1 cell into a wall piece based on its four neighbours. Index 0 is y-1, 1 is x+1,
    /// 2 is y+1 and 3 is x-1, and anything beyond the building edge counts as open. Cells open on
    /// three or four sides get no piece. Clears placingWalls when done.
    /// </summary>
    public virtual void BuildWalls()
    {
        for (var ay = 0; ay <= buildingData.height; ay++)
            for (var ax = 0; ax <= buildingData.width; ax++)
            {
                if (buildingArray[ax, ay] != 0)
                {
                    var wallsAround = new int[4];
                    var openSides = 0;
                    var wRot = 0;
                    var wType = 0;
                    // Edge and corner cells use 0 for neighbours outside the grid instead of
                    // reading out of range.
                    if (ax == 0 && ay == 0)
                        wallsAround = new[] {0, buildingArray[ax + 1, ay], buildingArray[ax, ay + 1], 0};
                    else if (ax == buildingData.width && ay == 0)
                        wallsAround = new[] {0, 0, buildingArray[ax, ay + 1], buildingArray[ax - 1, ay]};
                    else if (ax == buildingData.width && ay == buildingData.height)
                        wallsAround = new[] {buildingArray[ax, ay - 1], 0, 0, buildingArray[ax - 1, ay]};
                    else if (ax == 0 && ay == buildingData.height)
                        wallsAround = new[] {buildingArray[ax, ay - 1], buildingArray[ax + 1, ay], 0, 0};
                    else if (ay == 0)
                        wallsAround = new[] {0, buildingArray[ax + 1, ay], buildingArray[ax, ay + 1], buildingArray[ax - 1, ay]};
                    else if (ax == 0)
                        wallsAround = new[] {buildingArray[ax, ay - 1], buildingArray[ax + 1, ay], buildingArray[ax, ay + 1], 0};
                    else if (ay == buildingData.height)
                        wallsAround = new [] {buildingArray[ax, ay - 1], buildingArray[ax + 1, ay], 0, buildingArray[ax - 1, ay]};
                    else if (ax == buildingData.width)
                        wallsAround = new [] {buildingArray[ax, ay - 1], 0, buildingArray[ax, ay + 1], buildingArray[ax - 1, ay]};
                    else
                        wallsAround = new int[] {buildingArray[ax, ay - 1], buildingArray[ax + 1, ay], buildingArray[ax, ay + 1], buildingArray[ax - 1, ay]};

                    // openSides counts the neighbours that are 0.
                    foreach (var wall in wallsAround)
                        openSides = wall != 0 ? openSides : openSides + 1;
                    // A cell closed on all four sides gets the cross piece.
                    if (openSides == 0)
                        wType = 3;
                    else if (openSides == 1)
                    {
                        // One open side gives a T piece, rotated by which side is open: y-1 gives
                        // -90, x+1 gives 0, y+1 gives 90 and x-1 gives 180.
                        wType = 2;
                        if (wallsAround[0] == 0)
                            wRot = -90;
                        else if (wallsAround[1] == 0)
                            wRot = 0;
                        else if (wallsAround[2] == 0)
                            wRot = 90;
                        else if (wallsAround[3] == 0)
                            wRot = 180;
                    }
                    else if (openSides == 2)
                    {
                        // With two open sides, the cell is a straight wall when the y-1 and y+1
                        // neighbours match, and a corner otherwise. Straight pieces turn 90 when
                        // the y neighbours are open and 0 when the x neighbours are. Corners take
                        // -90, 180, 0 or 90 for the open pairs y-1/x+1, y-1/x-1, x+1/y+1 and
                        // y+1/x-1.
                        wType = wallsAround[0] == wallsAround[2] ? 0 : 1;
                        if (wallsAround[0] == 0 && wallsAround[2] == 0)
                            wRot = 90;
                        else if (wallsAround[1] == 0 && wallsAround[3] == 0)
                            wRot = 0;
                        else if (wallsAround[0] == 0 && wallsAround[1] == 0)
                            wRot = -90;
                        else if (wallsAround[0] == 0 && wallsAround[3] == 0)
                            wRot = 180;
                        else if (wallsAround[1] == 0 && wallsAround[2] == 0)
                            wRot = 0;
                        else if (wallsAround[2] == 0 && wallsAround[3] == 0)
                            wRot = 90;
                    }
                    // Dead ends and isolated cells get no piece, so the end cells beside a window
                    // or door gap get none.
                    switch (openSides)
                    {
                        case 3:
                            continue;
                        case 4:
                            continue;
                    }
                    PlaceWall(wType, new Vector2(ax, ay), wRot);
                }
            }
        placingWalls = false;
    }

    /// <summary>
    /// Instantiates walls[type] at grid pos, with z negated, yaw rot and the -90 x rotation. Type 5
    /// goes under Doors and every other type under Walls, where it is static batched later. The
    /// instance is returned so callers can read its collider.
    /// </summary>
    public virtual GameObject PlaceWall(int type, Vector2 pos, int rot)
    {
        GameObject placedWall = null;
        if (type == 5)
        {
            placedWall = (GameObject) Instantiate(walls[type], new Vector3(pos.x, buildingData.wallObjs.wallY, -pos.y), Quaternion.Euler(-90, rot, 0));
            placedWall.transform.parent = doorsObj.transform;
        }
        else
        {
            placedWall = (GameObject) Instantiate(walls[type], new Vector3(pos.x, buildingData.wallObjs.wallY, -pos.y), Quaternion.Euler(-90, rot, 0));
            placedWall.transform.parent = wallsObj.transform;

        }

        return placedWall;
    }

    /// <summary>
    /// Chooses which furniture a room gets and places it. A copy of the room's list is rolled
    /// against each entry's chance until a whole pass picks nothing; the picks are shuffled and
    /// sorted, then each one goes through PlaceFurniturePiece. Each placed piece is registered for
    /// static batching, for DisableRenderers room numbers and in the room's renderer dictionary.
    /// Clears placingFurns at the end.
    /// </summary>
    public virtual void PlaceFurniture(TreemapBox rm, int ind)
    {
        // Furniture is parented under this room's Furniture Objects child.
        var furnParent = roomsObj.transform.GetChild(ind).Find("Furniture Objects");
        var nonRandFurnList = new List<Room.Furniture>();
        var reducedFurn = new List<Room.Furniture>();
        var debugStr = string.Empty;
        // Random starting corner for this room's wall pieces. PlaceFurniturePiece moves it on.
        cor = Random.Range(0, 4);
        int i;
        // Entries are copied so maxNum can be counted down without changing the room asset.
        for (i = 0; i < rm.room.furniture.Count; i = i + 1)
            nonRandFurnList.Add(new Room.Furniture(rm.room.furniture[i].furnPrefab, rm.room.furniture[i].importance, rm.room.furniture[i].alongWall, rm.room.furniture[i].chance, rm.room.furniture[i].maxNum));
        var n = 0;
        var j = 0;
        // j walks the entries in a circle. n counts misses since the pass began at j 0 and resets
        // there, so the loop stops after a whole pass with no pick. Each hit costs one maxNum, so
        // an entry can be picked up to maxNum times. An empty list never enters the loop.
        while (n < nonRandFurnList.Count)
        {
            if (j == 0)
                n = 0;
            if (nonRandFurnList[j].maxNum > 0)
            {
                // proc runs from 0 to 100, so a chance of 100 always hits, and a chance of 0 hits
                // only when proc rounds to 0.
                var proc = (int) Mathf.Round(Random.value * 100);
                if (proc <= nonRandFurnList[j].chance)
                {
                    reducedFurn.Add(nonRandFurnList[j]);
                    nonRandFurnList[j].maxNum = nonRandFurnList[j].maxNum - 1;
                }
                else
                    n++;
            }
            else
                n++;
            j = j >= (nonRandFurnList.Count - 1) ? 0 : j + 1;
        }
        // The list is shuffled first and then stable-sorted: importance ascending, with wall
        // pieces before free ones. Entries that tie therefore keep a random order.
        for (i = 0; i < reducedFurn.Count; i = i + 1)
        {
            var furn = reducedFurn[i];
            var randInd = Random.Range(i, reducedFurn.Count);
            reducedFurn[i] = reducedFurn[randInd];
            reducedFurn[randInd] = furn;
        }
        reducedFurn = reducedFurn.OrderBy(frn => frn.importance).ThenBy(aw => !aw.alongWall).ToList();
        for (i = 0; i < reducedFurn.Count; i = i + 1)
        {
            var furn = reducedFurn[i];
            var place = PlaceFurniturePiece(furn, rm, furnParent, 0);
            // Static pieces are kept for the batching pass that runs after all rooms.
            if (place != null && place.isStatic)
                staticFurns.Add(place);
            if (place != null)
            {
                var dRend = place.GetComponentsInChildren(typeof(DisableRenderers));
                if (!ReferenceEquals(dRend, null))
                    foreach (DisableRenderers dr in dRend)
                        dr.roomNum = ind;
                AddAllRenderersToDict(place, ind);
            }
        }
        placingFurns = false;
    }

    /// <summary>
    /// Tries to fit one piece in the room and returns it; if no spot is found it destroys the piece
    /// and returns null. Wall pieces start at corner cor, flush with two walls, slide along a wall
    /// past anything they hit, and move to the next corner when they leave the room. Free pieces go
    /// to random spots and turn 90 degrees once on overlap, for up to forceAttempts tries, or 50
    /// when that is 0 or less. A placed footprint joins rm.occupiedBounds, so later pieces avoid
    /// it.
    /// </summary>
    public virtual GameObject PlaceFurniturePiece(Room.Furniture furn, TreemapBox rm, Transform furnParent, int forceAttempts)
    {
        // Wall pieces sit 0.35 inside the room's wall lines. The fit test allows 0.05 beyond that,
        // an inset of 0.3 on each side.
        var addLength = 0.35f;
        var addLenBounds = addLength - .05f;
        var fNewBounds = new Rect(
            rm.xR + (addLenBounds),
            rm.yR + (addLenBounds),
            rm.widthR - (2 * addLenBounds),
            rm.heightR - (2 * addLenBounds)
        );
        // Inner corners in grid space: 0 at (xR, yR), 1 at (xMaxR, yR), 2 at (xMaxR, yMaxR) and 3
        // at (xR, yMaxR). mulList gives the direction into the room from each corner.
        var corList = new[]
        {
            new Vector2(rm.xR + addLength, rm.yR + addLength),
            new Vector2(rm.xMaxR - addLength, rm.yR + addLength),
            new Vector2(rm.xMaxR - addLength, rm.yMaxR - addLength),
            new Vector2(rm.xR + addLength, rm.yMaxR - addLength),
        };
        var mulList = new[]
        {
            new Vector2(1, 1),
            new Vector2(-1, 1),
            new Vector2(-1, -1),
            new Vector2(1, -1)
        };
        var helpVec = new Vector2(0, 0);
        var corner = new Vector2(0, 0);
        var dirMul = new Vector2(0, 0);
        // Each corner gets one of two yaws, chosen at random.
        var corRot = new[] {
            Random.value < .5f? 90 : -180,
            Random.value < .5f? -90 : -180,
            Random.value < .5f? 0 : -90,
            Random.value < .5f? 0 : 90
        };
        GameObject newFurn = null;
        var rot = new int();
        Bounds furnBounds;
        Bounds furnBoundsR = new Bounds();
        var furnPlaceable = true;
        var foundSpace = false;
        var startCor = cor;
        var attempts = forceAttempts <= 0? 50 : forceAttempts;
        GameObject returnFurn = null;
        // The piece is spawned 50 below the origin so its RoomSpace collider can be measured.
        // Adding 50 back gives bounds relative to the piece's pivot, and helpVec keeps the x and z
        // offset of the collider centre.
        newFurn = (GameObject) Instantiate(furn.furnPrefab, new Vector3(0, -50, 0), Quaternion.Euler(-90, 0, 0));
        var bCol = newFurn.transform.Find("RoomSpace").gameObject.GetComponent(typeof(Collider)) as Collider;
        furnBounds = bCol.bounds;
        var boundsCenter = furnBounds.center;
        boundsCenter.y += 50;
        furnBounds.center = boundsCenter;
        helpVec.x = furnBounds.center.x;
        helpVec.y = furnBounds.center.z;
        // The footprint sits in the corner. For yaw 0 or -180 it uses the collider's x by z size;
        // for 90 or -90 the two sizes swap.
        if (furn.alongWall)
        {
            corner = corList[cor];
            dirMul = mulList[cor];
            rot = corRot[cor];
            if (rot == -180 || rot == 0)
                furnBoundsR = new Bounds(new Vector3(
                    corner.x + dirMul.x * furnBounds.extents.x,
                    furnBounds.center.y,
                    corner.y + dirMul.y * furnBounds.extents.z),
                    new Vector3(
                        furnBounds.size.x,
                        furnBounds.size.y,
                        furnBounds.size.z));
            else if (rot == -90 || rot == 90)
                furnBoundsR = new Bounds(new Vector3(
                    corner.x + dirMul.x * furnBounds.extents.z,
                    furnBounds.center.y,
                    corner.y + dirMul.y * furnBounds.extents.x),
                    new Vector3(
                        furnBounds.size.z,
                        furnBounds.size.y,
                        furnBounds.size.x));
            // Loops until the footprint is inside the room and hits nothing. If it is outside, it
            // moves to the next corner with the yaw stepped by 90 (90 wraps to -180), and gives up
            // once back at the starting corner. If it is inside but overlapping, it slides and
            // tests again.
            while (furnPlaceable)
            {
                furnPlaceable = false;
                if (!fNewBounds.Contains(new Vector2(furnBoundsR.min.x, furnBoundsR.min.z)) ||
                    !fNewBounds.Contains(new Vector2(furnBoundsR.max.x, furnBoundsR.max.z)))
                {
                    cor = cor + 1 >= 4 ? 0 : cor + 1;
                    if (cor == startCor)
                        furnPlaceable = false;
                    else
                    {
                        furnPlaceable = true;
                        rot = rot != 90 ? rot + 90 : -180;
                        corner = corList[cor];
                        dirMul = mulList[cor];
                        if (rot == -180 || rot == 0)
                            furnBoundsR = new Bounds(new Vector3(
                                corner.x + dirMul.x * furnBounds.extents.x,
                                furnBounds.center.y,
                                corner.y + dirMul.y * furnBounds.extents.z),
                                new Vector3(
                                    furnBounds.size.x,
                                    furnBounds.size.y,
                                    furnBounds.size.z));
                        else if (rot == -90 || rot == 90)
                            furnBoundsR = new Bounds(new Vector3(
                                corner.x + dirMul.x * furnBounds.extents.z,
                                furnBounds.center.y,
                                corner.y + dirMul.y * furnBounds.extents.x),
                                new Vector3(
                                    furnBounds.size.z,
                                    furnBounds.size.y,
                                    furnBounds.size.x));
                        testRect = new Rect(furnBoundsR.center.x - furnBoundsR.extents.x,
                            furnBoundsR.center.z - furnBoundsR.extents.z, furnBoundsR.size.x, furnBoundsR.size.z);
                    }
                }
                else
                {
                    // For the corner and yaw pairs listed, the footprint slides along its wall to
                    // sit 0.1 past the obstacle's far face. An obstacle with max x 12 and an
                    // extents x of 1.5 puts the centre at 13.6.
                    foreach (Bounds b in rm.occupiedBounds)
                        if (furnBoundsR.Intersects(b))
                        {
                            furnPlaceable = true;
                            if (cor == 2 && rot == -90 || cor == 3 && rot == 90)
                            {
                                var newCenter = furnBoundsR.center;
                                newCenter.z = b.min.z - furnBoundsR.extents.z - .1f;
                                furnBoundsR.center = newCenter;
                            }
                            else if (cor == 0 && rot == -180 || cor == 3 && rot == 0)
                            {
                                var newCenter = furnBoundsR.center;
                                newCenter.x = b.max.x + furnBoundsR.extents.x + .1f;
                                furnBoundsR.center = newCenter;
                            }
                            else if (cor == 0 && rot == 90 || cor == 1 && rot == -90)
                            {
                                var newCenter = furnBoundsR.center;
                                newCenter.z = b.max.z + furnBoundsR.extents.z + .1f;
                                furnBoundsR.center = newCenter;
                            }
                            else if (cor == 1 && rot == -180 || cor == 2 && rot == 0)
                            {
                                var newCenter = furnBoundsR.center;
                                newCenter.x = b.min.x - furnBoundsR.extents.x - .1f;
                                furnBoundsR.center = newCenter;
                            }
                            testRect = new Rect(furnBoundsR.center.x - furnBoundsR.extents.x,
                                furnBoundsR.center.z - furnBoundsR.extents.z, furnBoundsR.size.x,
                                furnBoundsR.size.z);
                        }
                    // Nothing overlapped, so the piece is placed, and the next wall piece starts
                    // from the following corner.
                    if (!furnPlaceable)
                    {
                        foundSpace = true;
                        cor = cor + 1 >= 4 ? 0 : cor + 1;
                    }
                }
            }
        }
        else
        {
            // Free pieces start with the yaw chosen for the current corner.
            rot = corRot[cor];
            if (rot == -180 || rot == 0)
                furnBoundsR = new Bounds(furnBounds.center, new Vector3(furnBounds.size.x, furnBounds.size.y,
                    furnBounds.size.z));
            else if (rot == -90 || rot == 90)
                furnBoundsR = new Bounds(furnBounds.center, new Vector3(furnBounds.size.z, furnBounds.size.y,
                    furnBounds.size.x));
            // Random centres keep the larger half-extent plus 0.35 clear of the walls, so either
            // orientation fits.
            var maxValX = Mathf.Max(furnBoundsR.extents.x, furnBoundsR.extents.z);
            // Each try draws a centre. On overlap the footprint turns 90 degrees (yaw down by 90,
            // with -180 wrapping to 90) and is tested again. A clear footprint inside fNewBounds
            // is accepted. One that still overlaps costs a try and repeats. A clear footprint
            // outside fNewBounds, or running out of tries, ends the loop without placing.
            while (furnPlaceable)
            {
                furnPlaceable = false;
                if (attempts > 0)
                {
                    var randCenter = furnBoundsR.center;
                    randCenter.x = Random.Range((rm.xR + maxValX + addLength), (rm.xMaxR - maxValX - addLength));
                    randCenter.z = Random.Range((rm.yR + maxValX + addLength), (rm.yMaxR - maxValX - addLength));
                    furnBoundsR.center = randCenter;
                    foreach (Bounds b in rm.occupiedBounds)
                        if (furnBoundsR.Intersects(b))
                            furnPlaceable = true;
                    if (furnPlaceable)
                    {
                        var swapSize = furnBoundsR.size;
                        var sizeX = swapSize.x;
                        swapSize.x = swapSize.z;
                        swapSize.z = sizeX;
                        furnBoundsR.size = swapSize;
                        rot = rot != -180 ? (rot - 90) : 90;
                        furnPlaceable = false;
                        foreach (Bounds b in rm.occupiedBounds)
                            if (furnBoundsR.Intersects(b))
                                furnPlaceable = true;
                    }
                    if (!furnPlaceable)
                        if (fNewBounds.Contains(new Vector2(furnBoundsR.min.x, furnBoundsR.min.z)) &&
                            fNewBounds.Contains(new Vector2(furnBoundsR.max.x, furnBoundsR.max.z)))
                        {
                            foundSpace = true;
                            // continue skips the try count, and with furnPlaceable false the loop
                            // then ends.
                            continue;
                        }
                    attempts--;
                }
            }
        }
        // helpVec is swapped for 90-degree yaws because the collider offset turns with the piece.
        if (foundSpace == true)
        {
            if (rot == -90 || rot == 90)
            {
                var temp = helpVec.x;
                helpVec.x = helpVec.y;
                helpVec.y = temp;
            }
            // Mathf.Sign of 0 is 1. Yaw 0 therefore uses +1 on both axes, -180 uses -1 on both, 90
            // gives +1 and -1, and -90 gives -1 and +1. The signed offsets then move the pivot
            // away from the footprint centre, with z negated into world space.
            var dirCalc = new int();
            var secDir = new int();
            if (rot == -90 || rot == 90)
            {
                dirCalc = ((int) Mathf.Sign(rot));
                secDir = ((int) -Mathf.Sign(rot));
            }
            else if (rot == -180 || rot == 0)
            {
                dirCalc = ((int) Mathf.Sign(rot));
                secDir = ((int) Mathf.Sign(rot));
            }
            // The footprint is stored in grid space with y as +z, like the door and window boxes.
            rm.occupiedBounds.Add(furnBoundsR);
            var furnAngles = newFurn.transform.localEulerAngles;
            furnAngles.y = rot;
            newFurn.transform.localEulerAngles = furnAngles;
            // The piece stands on the floor at y 0.
            newFurn.transform.position = new Vector3(
                furnBoundsR.center.x - (dirCalc * helpVec.x),
                0,
                -(furnBoundsR.center.z + (secDir * helpVec.y)));
            if (furnParent != null)
                newFurn.transform.parent = furnParent;
            returnFurn = newFurn;
        }
        else
            Destroy(newFurn);
        return returnFurn;
    }

    /// <summary>
    /// Binary-tree packer. It finds a free leaf of sb that can hold rect, splitting leaves as
    /// needed, and returns that leaf marked occupied, or null. Inner nodes try left, then right. A
    /// leaf that is taken or too small fails, and an exact fit is claimed. A larger leaf splits
    /// along the axis with more room left; the left child is exactly rect's width or height, and
    /// the recursion repeats until an exact fit. Example: a 10 by 6 space and a 4 by 3 rect split
    /// into 4 by 6 and 6 by 6, then 4 by 6 into two 4 by 3 leaves.
    /// </summary>
    public virtual SurfaceBox PackRectangle(SurfaceBox sb, Rect rect)
    {
        SurfaceBox packedBox;
        if (sb.childLeft != null)
        {
            var leftBox = PackRectangle(sb.childLeft, rect);
            packedBox = leftBox == null ? PackRectangle(sb.childRight, rect) : leftBox;
        }
        else if (sb.occupied || rect.width > sb.space.width || !(rect.height <= sb.space.height))
            packedBox = null;
        else if (rect.width == sb.space.width && rect.height == sb.space.height)
        {
            sb.occupied = true;
            packedBox = sb;
        }
        else
        {
            sb.childLeft = new SurfaceBox(sb.space);
            sb.childRight = new SurfaceBox(sb.space);
            if (sb.space.width - rect.width > sb.space.height - rect.height)
            {
                sb.childLeft.space.width = rect.width;
                sb.childRight.space.x = sb.space.x + rect.width;
                sb.childRight.space.width = sb.space.width - rect.width;
            }
            else
            {
                sb.childLeft.space.height = rect.height;
                sb.childRight.space.y = sb.space.y + rect.height;
                sb.childRight.space.height = sb.space.height - rect.height;
            }
            packedBox = PackRectangle(sb.childLeft, rect);
        }
        return packedBox;
    }

    #region GenerateGameMode()

    /// <summary>
    /// Counts physics objects by name across all rooms, then builds LevelManager.currGameMode.
    /// Litterbox mode targets every object. Otherwise the mode comes from forceMode or defaults to
    /// 2, the target and timer are set by mode, and the counts are used to pick a high-value
    /// object, multiplier, value objects and a secondary target. It needs at least one PhysObj;
    /// otherwise the name picks index into an empty list.
    /// </summary>
    public virtual void GenerateGameMode()
    {
        Transform room = null;
        Transform objs= null;
        Dictionary<string,int> itemsInRoom = new Dictionary<string, int>();
        var physPoints = 0;
        var numOfPhysObjs = 0;
        var physNumValues = 0;
        var physDollarValues = 0;
        // Objects are read from each room's Physics Objects child. A direct child with a PhysObj
        // counts itself, with Unity's (Clone) suffix cut from its name. A child without one counts
        // the PhysObj children under it by their names as they are.
        for (var i = 0; i < roomsObj.transform.childCount; i++)
        {
            room = roomsObj.transform.GetChild(i);
            objs = room.Find("Physics Objects");
            foreach (Transform child in objs)
            {
                var phys = (PhysObj) child.gameObject.GetComponent(typeof (PhysObj));
                if (phys != null)
                {
                    physPoints += phys.pointValue;
                    var goName = child.gameObject.name;
                    if (goName.Contains("(Clone)"))
                        goName = goName.Substring(0, goName.IndexOf("(Clone)"));
                    if (!itemsInRoom.ContainsKey(goName))
                        itemsInRoom.Add(goName, 1);
                    else
                        itemsInRoom[goName] = itemsInRoom[goName] + 1;
                    numOfPhysObjs++;
                    physNumValues += phys.numValue;
                    physDollarValues += phys.dollarValue;
                }
                else
                    foreach (Transform cChild in child)
                    {

                        var cPhys = (PhysObj) cChild.gameObject.GetComponent(typeof (PhysObj));
                        if (cPhys != null)
                        {
                            physPoints += cPhys.pointValue;
                            if (!itemsInRoom.ContainsKey(cChild.gameObject.name))
                                itemsInRoom.Add(cChild.gameObject.name, 1);
                            else
                                itemsInRoom[cChild.gameObject.name] = itemsInRoom[cChild.gameObject.name] + 1;
                            numOfPhysObjs++;
                            physNumValues += cPhys.numValue;
                            physDollarValues += cPhys.dollarValue;
                        }
                    }
            }
        }
        LevelManager.currGameMode = ScriptableObject.CreateInstance("GameMode") as GameMode;
        if (LevelManager.isLitterbox)
        {
            LevelManager.currGameMode.mode = 0;
            LevelManager.currGameMode.targetNum = numOfPhysObjs;
            LevelManager.currGameMode.highValObj = "NONE";
        }
        else
        {
            var smallChance = Random.value;
            // A forceMode of -1 means mode 2.
            LevelManager.currGameMode.mode = buildingData.forceMode != -1 ? buildingData.forceMode : 2;
            {
                if (LevelManager.currGameMode.mode == 2 || LevelManager.currGameMode.mode == 6)
                {
                    var missionVariant = 2;
                    LevelManager.currGameMode.missionVariant = missionVariant;
                    switch (LevelManager.currGameMode.missionVariant)
                    {
                        case 2:
                            // The target is 60 percent of the numValue total, or 50 percent in a
                            // demo build, in whole tens less ten, kept between 1 and 700.
                            // smartNum/10 is integer division, done before the Round. Example: a
                            // total of 1000 gives 600, then 60, then a target of 590.
                            var smartNum = (int) (physNumValues*(LevelManager.demoBuild ? 0.5f : 0.6f));
                            smartNum = (int) Mathf.Round(smartNum/10);
                            LevelManager.currGameMode.SetGameMode(LevelManager.currGameMode.mode,
                                Mathf.Min(Mathf.Max(1, smartNum*10 - 10), 700));
                            // The timer is 1.4 times targetNum, rounded up to tens: a target of
                            // 590 gives 826, so 830.
                            LevelManager.currGameMode.gameTimer =
                                Mathf.Ceil(1.4f*LevelManager.currGameMode.targetNum*1f/10)*10;
                            break;
                    }
                }
                else if (LevelManager.currGameMode.mode == GameModes.YarnHoarder)
                {
                    // The target is 75 percent of the dollar total in tens less ten, and at least
                    // 100: 2000 gives 150, then 1490.
                    var smartNum = (int) Mathf.Round(physDollarValues*.75f/10);
                    LevelManager.currGameMode.SetGameMode(GameModes.YarnHoarder, Mathf.Max(100, smartNum*10 - 10));
                    // A target of 1490 gives 3.725, which rounds up to one ten, so the timer is
                    // 10.
                    LevelManager.currGameMode.gameTimer = Mathf.Ceil(0.0025f*LevelManager.currGameMode.targetNum*1f/10)*10;
                }
                else if (LevelManager.currGameMode.mode == 4)
                {
                    // Destroy list: names with at least 5 copies are drawn at random without
                    // repeats. Each asks for 80 percent of its count, capped at 100, until the
                    // total reaches 500, five names are chosen or none remain. Example: counts 10
                    // and 30 give 8 and 24, a total of 32.
                    var prog = 0;
                    var toDestroy = new List<string>();
                    var toDestroyAmnt = new List<string>();
                    var toDestroyAmntVal = new List<int>();
                    var minToDest = 5;
                    foreach (KeyValuePair<String, int> pair in itemsInRoom)
                        if (pair.Value >= minToDest)
                            toDestroy.Add(pair.Key);
                    while (prog < 500 && toDestroyAmnt.Count < 5 && toDestroy.Count > 0)
                    {
                        var rand = Random.Range(0, toDestroy.Count);
                        toDestroyAmnt.Add(toDestroy[rand]);
                        var thisAmnt = (int) Mathf.Min(itemsInRoom[toDestroy[rand]]*.8f, 100);
                        toDestroyAmntVal.Add(thisAmnt);
                        prog += thisAmnt;
                        toDestroy.RemoveAt(rand);
                    }
                    LevelManager.currGameMode.SetGameMode(4, toDestroyAmnt, toDestroyAmntVal, prog);
                    // The timer is 2.5 times the total, rounded up to tens: 32 gives 80.
                    LevelManager.currGameMode.gameTimer = Mathf.Ceil(2*prog*1.25f/10)*10;
                }

                // Everything from here on runs for every mode except litterbox.
                LevelManager.startTimer = LevelManager.currGameMode.gameTimer;
                var keys = new List<string>();
                var keysMax = new List<string>();
                var secKeys = new List<string>();
                // keysMax holds names with 5 or more copies and secKeys names with 20 or more;
                // both leave out the two frame group names.
                foreach (string eitem in itemsInRoom.Keys)
                {
                    keys.Add(eitem);
                    if (itemsInRoom[eitem] >= 5 && eitem != "TestFrame" && eitem != "DeskFrameGroup")
                        keysMax.Add(eitem);
                    if (itemsInRoom[eitem] >= 20 && eitem != "TestFrame" && eitem != "DeskFrameGroup")
                        secKeys.Add(eitem);
                }
                // The high-value object comes from keysMax and is removed from it, so it does not
                // also land in valObjs. When keysMax is empty it comes from any name.
                if (keysMax.Count > 0)
                {
                    var rand = Random.Range(0, keysMax.Count);
                    LevelManager.currGameMode.highValObj = keysMax[rand];
                    keysMax.RemoveAt(rand);
                }
                else
                {
                    var rand = Random.Range(0, keys.Count);
                    LevelManager.currGameMode.highValObj = keys[rand];
                }
                var thisValInd = (int) (LevelManager.currGameMode.targetNum*.25f);
                // Integer division: a target of 590 gives 147, and with 12 copies of the
                // high-value object 147/12 = 12, kept at 3 or more.
                LevelManager.currGameMode.valMultiplier = Mathf.Max(thisValInd/itemsInRoom[LevelManager.currGameMode.highValObj], 3);
                LevelManager.currGameMode.valObjs = new List<string>();
                foreach (string k in keysMax)
                    LevelManager.currGameMode.valObjs.Add(k);
                // The secondary target differs from the high-value object when secKeys holds
                // another name. The fallback over all names can pick it again.
                var possIndexV = secKeys.IndexOf(LevelManager.currGameMode.highValObj);
                if (possIndexV != -1)
                    secKeys.RemoveAt(possIndexV);
                if (secKeys.Count > 0)
                    LevelManager.currGameMode.secTarget = secKeys[Random.Range(0, secKeys.Count)];
                else
                    LevelManager.currGameMode.secTarget = keys[Random.Range(0, keys.Count)];
                // The secondary amount is 75 percent of its count, capped at 50: 40 copies give
                // 30.
                LevelManager.currGameMode.secTargetNum = (int) Mathf.Min(itemsInRoom[LevelManager.currGameMode.secTarget]*0.75f, 50);
            }
        }
    }
    #endregion

    #region CompareMethods()
    /// <summary>
    /// Comparison that sorts furniture by importance, lowest first.
    /// </summary>
    public virtual int CompareFurnImportance(Room.Furniture a, Room.Furniture b)
    {
        var aImp = a.importance;
        var bImp = b.importance;
        return aImp.CompareTo(bImp);
    }

    /// <summary>
    /// Comparison by alongWall, where false sorts before true.
    /// </summary>
    public virtual int CompareFurnAlongWall(Room.Furniture a, Room.Furniture b)
    {
        var aImp = a.alongWall;
        var bImp = b.alongWall;
        return aImp.CompareTo(bImp);
    }
    #endregion

    #region AddAllRenderersToDict()
    /// <summary>
    /// Files every renderer under go into room ind's dictionary, keyed by the instance ID of its
    /// GameObject. An ObjOutline renderer is filed under its parent's ID, so an object and its
    /// outline share one list. roomRendererDicts[ind] has to exist already.
    /// </summary>
    public virtual void AddAllRenderersToDict(GameObject go, int ind)
    {
        var rendArray = go.GetComponentsInChildren(typeof (Renderer));
        foreach (Renderer r in rendArray)
        {
            int id = r.gameObject.GetInstanceID();
            if (r.gameObject.name == "ObjOutline")
                id = r.transform.parent.gameObject.GetInstanceID();
            if (!LevelManager.roomRendererDicts[ind].ContainsKey(id))
                LevelManager.roomRendererDicts[ind].Add(id, new List<Renderer>());
            LevelManager.roomRendererDicts[ind][id].Add(r);
        }
    }

    #endregion

    /// <summary>
    /// Draws rectangle r as four lines in the XZ plane at height h for 30 seconds, using r.y
    /// directly as z.
    /// </summary>
    public virtual void Draw2DRect(Rect r, float h)
    {
        var dur = 30;
        Debug.DrawLine(new Vector3(r.x, h, r.y), new Vector3(r.xMax, h, r.y), new Color(.96f, 1f, .4f), dur);
        Debug.DrawLine(new Vector3(r.x, h, r.y), new Vector3(r.x, h, r.yMax), new Color(.96f, 1f, .4f), dur);
        Debug.DrawLine(new Vector3(r.xMax, h, r.yMax), new Vector3(r.xMax, h, r.y), new Color(.96f, 1f, .4f), dur);
        Debug.DrawLine(new Vector3(r.xMax, h, r.yMax), new Vector3(r.x, h, r.yMax), new Color(.96f, 1f, .4f), dur);
    }

    /// <summary>
    /// Draws the twelve edges of bd for dur seconds. z is negated, which turns grid-space bounds
    /// such as occupiedBounds into world positions.
    /// </summary>
    public virtual void DrawBounds(Bounds bd, Color col, float dur)
    {
        if (ReferenceEquals(col, null))
            col = new Color(.5f, .9f, 1);
        Debug.DrawLine(new Vector3(bd.min.x, bd.min.y, -bd.min.z), new Vector3(bd.min.x, bd.min.y, -bd.max.z), col,
            dur);
        Debug.DrawLine(new Vector3(bd.min.x, bd.min.y, -bd.min.z), new Vector3(bd.max.x, bd.min.y, -bd.min.z), col,
            dur);
        Debug.DrawLine(new Vector3(bd.min.x, bd.min.y, -bd.max.z), new Vector3(bd.max.x, bd.min.y, -bd.max.z), col,
            dur);
        Debug.DrawLine(new Vector3(bd.max.x, bd.min.y, -bd.min.z), new Vector3(bd.max.x, bd.min.y, -bd.max.z), col,
            dur);
        Debug.DrawLine(new Vector3(bd.min.x, bd.min.y, -bd.min.z), new Vector3(bd.min.x, bd.max.y, -bd.min.z), col,
            dur);
        Debug.DrawLine(new Vector3(bd.max.x, bd.min.y, -bd.min.z), new Vector3(bd.max.x, bd.max.y, -bd.min.z), col,
            dur);
        Debug.DrawLine(new Vector3(bd.min.x, bd.min.y, -bd.max.z), new Vector3(bd.min.x, bd.max.y, -bd.max.z), col,
            dur);
        Debug.DrawLine(new Vector3(bd.max.x, bd.min.y, -bd.max.z), new Vector3(bd.max.x, bd.max.y, -bd.max.z), col,
            dur);
        Debug.DrawLine(new Vector3(bd.max.x, bd.max.y, -bd.max.z), new Vector3(bd.max.x, bd.max.y, -bd.min.z), col,
            dur);
        Debug.DrawLine(new Vector3(bd.max.x, bd.max.y, -bd.max.z), new Vector3(bd.min.x, bd.max.y, -bd.max.z), col,
            dur);
        Debug.DrawLine(new Vector3(bd.max.x, bd.max.y, -bd.min.z), new Vector3(bd.min.x, bd.max.y, -bd.min.z), col,
            dur);
        Debug.DrawLine(new Vector3(bd.min.x, bd.max.y, -bd.max.z), new Vector3(bd.min.x, bd.max.y, -bd.min.z), col,
            dur);
    }

    /// <summary>
    /// Debug map at 5 pixels per unit with a 16-pixel margin, showing the building outline, each
    /// room with its name, each occupied box and the last footprint tried. GUI y grows down the
    /// screen, so grid y maps straight onto it. With showBounds the occupied boxes are also drawn
    /// as 3D lines that last about a frame.
    /// </summary>
    public virtual void OnGUI()
    {
        if (showMap)
            GUI.Box(new Rect(16, 16, buildingData.width * 5, buildingData.height * 5), string.Empty);
        if (showMap || showBounds)
        {
            for (var i = 0; i < roomData.Count; i++)
            {
                var rm = roomData[i];
                var scale = 5;
                if (showMap)
                    GUI.Box(new Rect(rm.x*scale + 16, rm.y*scale + 16, rm.width*scale, rm.height*scale), rm.boxName);
                foreach (Bounds b in rm.occupiedBounds)
                {
                    if (showMap)
                        GUI.Box(new Rect(b.min.x*scale + 16, b.min.z*scale + 16, b.size.x*scale, b.size.z*scale),
                            string.Empty);
                    if (showBounds)
                        DrawBounds(b, new Color(.5f, .9f, 1), .0333f);
                }
            }
        }
        if (showMap)
            GUI.Box(
                new Rect(testRect.x*5 + 16, testRect.y*5 + 16, testRect.width*5, testRect.height*5),
                string.Empty);
    }

    public virtual void Main()
    {
    }
}
