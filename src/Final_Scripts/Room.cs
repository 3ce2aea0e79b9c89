/*
 * Describes a room template: its name, door limit, spawn settings, furniture list and an optional
 * mission. init fills a fresh instance from given values, building new Furniture entries and a
 * separate GameMode, so later edits do not reach the source.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Room : ScriptableObject {
	public string roomName = string.Empty;
	public int maxNumDoors;
	public bool spawnHere = false;
	public int spawnObjInd = 0;
	
	public List<Furniture> furniture = new List<Furniture>();
	
	[System.Serializable]
	public class Furniture {
		public GameObject furnPrefab;
		public bool alongWall;
		[Range(10,1)]
		public int importance;
		/// <summary>
		/// Percent chance, from 0 to 100.
		/// </summary>
		[Range(0,100)]
		public int chance = 100;
		public int maxNum = 1;
		
		public Furniture(GameObject fP, int imp, bool aW, int ch, int mN) {
	        furnPrefab = fP;
			importance = imp;
			alongWall = aW;
			chance = ch;
			maxNum = mN;
	    }
	}
	
	[HideInInspector]
	public GameMode gameMode;
	
	public virtual void init(string rN, int mND, bool sH, int sOI, List<Furniture> frn, GameMode gM){
		roomName = rN;
		maxNumDoors = mND;
		spawnHere = sH;
		spawnObjInd = sOI;
		foreach(Furniture f in frn){
			// Builds new Furniture objects so the source entries are not shared; they are appended
			// to any entries already present.
			furniture.Add(new Furniture(f.furnPrefab, f.importance, f.alongWall, f.chance, f.maxNum));
		}
		if(gM != null){
			// Only the mode, score, variant, target lists and target count are copied; the
			// dictionaries and progress fields start fresh.
			gameMode = ScriptableObject.CreateInstance("GameMode") as GameMode;
			gameMode.init(gM.mode, gM.targetScore, gM.missionVariant, gM.targetTypeList, gM.targetObjList, gM.targetNum);
		}
	}
}
