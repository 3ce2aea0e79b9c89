/*
 * Asset holding photo textures, with separate lists for landscape, portrait and square ones; the
 * constructor starts those three lists empty.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class FramePhotos : ScriptableObject {
	public Texture2D[] photos;
	public List<Texture2D> landscapePhotos;
	public List<Texture2D> portraitPhotos;
	public List<Texture2D> squarePhotos;
	
	public FramePhotos(){
		landscapePhotos = new List<Texture2D>();
		portraitPhotos = new List<Texture2D>();
		squarePhotos = new List<Texture2D>();
	}
}
