using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class Building : ScriptableObject {

	public int buildingIndex = -1;
	public string buildingName;
	public bool bonusLevel;				//if true, this level cant be reached without cheats
	public int forceMode = -1;				//hack: force picking a type of this building
	public Walls wallObjs;				//the walls
	public int doorLength = 6; 			//length of each doorway
	public int windowLength = 6;		//number of wide windows generate on a wall
	public float windowSpaceNeeded;		//minimum amount of space on a wall needed for windows
	public bool placeDoors = true;
	public Texture2D floorTex, ceilingTex;	//background textures - floor and wall
	public List<Texture2D> wallTexs;		//wall texture variants are now in a list
	public GameObject backgroundObj;
	public Material skybox;
	
	//object constructor using init method
	public void init(int bI, string bN, bool bL, int fM, Walls wO,
		 int dL, int wL, float wSN, bool pD, Texture2D fT, Texture2D cT, List<Texture2D> wTs, GameObject bO,
		 Material sB, Mesh tBM, Mesh tBO, Mesh tBOM, Mesh tBOOM,
		 int w, int h, float gT, int mnR, int mxR,
		 List<Room> rms, List<int> rmA, List<int> rmI, AudioClip bgm) {
		
		buildingIndex = bI;
		buildingName = bN;
		bonusLevel = bL;
		forceMode = fM;
		wallObjs = wO;
		doorLength = dL;
		windowLength = wL;
		windowSpaceNeeded = wSN;
		placeDoors = pD;
		floorTex = fT;
		ceilingTex = cT;
		wallTexs = new List<Texture2D>(wTs);
		backgroundObj = bO;
		skybox = sB;
		tBoxMesh = tBM;
		tBoxOutline = tBO;
		tBoxOpenMesh = tBOM;
		tBoxOpenOutline = tBOOM;
		width = w;
		height = h;
		gameTimer = gT;
		minRooms = mnR;
		maxRooms = mxR;
		
		rooms = new List<Room>();
		
		//instantiate ScriptableObjects (Rooms) so the Buildings refer to instances, not the same ones
		foreach (Room r in rms) {
			Room rInst = Room.CreateInstance("Room") as Room;
			rInst.init(r.roomName, r.maxNumDoors, r.spawnHere, r.spawnObjInd, r.furniture, r.gameMode);
			rooms.Add(rInst);
		}
		
		foreach (int i in rmA) roomAreas.Add(i);
		foreach (int i in rmI) roomImportance.Add(i);
		
		
		backgroundMusic = bgm;
	}
	
	public List<Room> rooms;
	
	public List<int> roomAreas = new List<int>();
	[Range(10f, 1f)]
	public List<int> roomImportance = new List<int>();
	
	public int width, height;		//width and height of the building
	
	[HideInInspector]public bool hasKey = false;		//has the key been obtained in this level
	public float gameTimer = 180;		//how long you take to find the escape
	
	//MAGIC - max and min rooms
	public int minRooms;
	public int maxRooms;
	
	public Mesh tBoxMesh;		//closed treasure
	public Mesh tBoxOutline;	//closed treasure outline
	public Mesh tBoxOpenMesh;	//open treasure
	public Mesh tBoxOpenOutline;	//open treasure outline
	
	//an optional music clip
	public AudioClip backgroundMusic;
}
