/*
 * Asset holding two text lists, motives and directives, both started empty.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class MotiveTextList : ScriptableObject {
	public List<string> motives;
	public List<string> directives;
	
	public MotiveTextList(){
		motives = new List<string>();
		directives = new List<string>();
	}
}
