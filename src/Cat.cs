using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class Cat : ScriptableObject {

	//string to hold name
	public string catName = "";
	
	[Header("Art")]
	public GameObject catPrefab;	//prefab to instantiate
	public Material furMat;		//fur material
	public Texture2D furTex;		//fur texture, if zero, just use material texture
	public GameObject pawModel;		//paw model for this cat
	public Material pawMat;		//paw material
	public Texture2D pawTex;		//paw texture, if zero, use material as is
	public float scale = 1;			//1 is the default, everything is scaled by what we need
	
	[Header("Unlocking")]
	public bool unlocked;				//for certain cats that can be unlocked
	public string unlockCondition;		//if bool is false, this is displayed witht he cat

	[Header("Audio")]
	public List<AudioClip> meowAudios = new List<AudioClip>();		//cat's meow clip(s) - combine these
	
	[Header("Gameplay")]
	//jumping strength
	public float startJump;			//how strongly this cat jumps
	public float startMove;			//move speed
	public float startSwat;			//swat power
	
}
