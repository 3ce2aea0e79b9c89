using UnityEngine;
using System;



[System.Serializable]
public class CatList : ScriptableObject {

	public Cat[] catList;		//store all reserve cats here, check unlock conditions i nthe cat picker, and display how to unlock if not unlocked
	
}
