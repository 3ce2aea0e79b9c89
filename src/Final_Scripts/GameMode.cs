/*
 * Holds a level's scoring goal and its live progress: the mode number, a target score or count,
 * target types or objects, and running tallies. init copies values from another GameMode. Each
 * SetGameMode overload sets only the fields its mode uses.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameMode : ScriptableObject {
	public int mode;
	
	public float gameTimer;
	
	public int targetScore = 100000;
	
	public int missionVariant;
	public List<string> targetTypeList = new List<string>(); //different obj types that are valuable for scorekeeping
	public List<string> targetObjList = new List<string>(); //individual objects that are valuable for scorekeeping
	
	/// <summary>
	/// Filled by the list-based SetGameMode overload, which also starts every key at zero in
	/// currObjDict.
	/// </summary>
	public Dictionary<string,int> targetObjDict = new Dictionary<string,int>(); //individual items and how many are required
	
	public int targetNum;
	
	public string highValObj;
	public string lowValObj;
	
	public List<string> valObjs = new List<string>();
	public int valMultiplier = 5;
	
	public string secTarget = string.Empty;
	public int secTargetNum;
	
	public int currScore;
	public int currNum;
	
	public Dictionary<string, int> currObjDict = new Dictionary<string, int>(); //current tally of individual items
	
	public float currPercent;
	public bool gameWon;
	
	public int currSecNum;
	
	public GameMode(){}
	public GameMode(int m){
		mode = m;
	}
	
	/// <summary>
	/// Lists are appended item by item, so the caller's lists are not shared, and anything already
	/// present is kept.
	/// </summary>
	public virtual void init(int m, int tS, int mV, List<string> tTL, List<string> tOL, int tN){
		mode = m;
		targetScore = tS;
		missionVariant = mV;
		foreach(string s in tTL){
			targetTypeList.Add(s);
		}
		foreach(string s in tOL){
			targetObjList.Add(s);
		}
		targetNum = tN;
	}
	
	public virtual void SetGameMode(int m, int tInt){
		mode = m;
		// Mode 1 takes tInt as a score target. Modes 2, 3 and 6 take it as a count, and mode 2
		// also sets missionVariant to 2. Any other mode only sets mode.
		if(m == 1){
			targetScore = tInt;
		} else if(m == 2 || m == 3 || m == 6){
			targetNum = tInt;
			if(m == 2) 
				missionVariant = 2;
		}
	}
	
	public virtual void SetGameMode(int m, int mV, List<string> tObj, int tN){
		mode = m;
		missionVariant = mV;
		// The caller's list is stored by reference, not copied. A variant other than 0 or 1 stores
		// no list.
		if(mV == 1)
			targetObjList = tObj;
		else if(mV == 0)
			targetTypeList = tObj;
		targetNum = tN;
	}
	
	public virtual void SetGameMode(int m, List<string> tL, List<int> tNL, int tot){
		mode = m;
		targetNum = tot;
		targetObjDict = new Dictionary<string, int>();
		currObjDict = new Dictionary<string, int>();
		// tL and tNL are parallel lists. A duplicate name makes Dictionary.Add throw, and a
		// shorter tNL throws on the index. targetNum comes from tot, not from summing tNL.
		for(int i = 0; i < tL.Count; i++){
			targetObjDict.Add(tL[i],tNL[i]);
			currObjDict.Add(tL[i],0);
		}
	}
}
