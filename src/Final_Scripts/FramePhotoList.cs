/*
 * Asset holding photo names, plus lists that sort them into landscape, portrait and square shapes;
 * the constructor starts the three lists empty.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class FramePhotoList : ScriptableObject {
	public string[] photos;
	public List<string> landscapePhotos;
	public List<string> portraitPhotos;
	public List<string> squarePhotos;
	
	public FramePhotoList(){
		landscapePhotos = new List<string>();
		portraitPhotos = new List<string>();
		squarePhotos = new List<string>();
	}
}
