using UnityEngine;
using System.Collections.Generic;

// Defines a Treemap box, which is simply a square that houses a room
[System.Serializable]
public class TreemapBox
{
	public string boxName;					// Box/room name
	public int maxNumDoors;					// Max amount of doors room should have
	public int maxNumWindows;				// Max amount of windows room should have
	public Room room;						// Room that box is attached to

	public float x, y;						// Position of box
	public float width, height;				// Width and height of box
	public float xMax, yMax;				// X and Y max
	public Vector2 center;					// Center position of box
	public float area;						// Area of box
	
	public int xR, yR;						// Rounded coordinates
	public int widthR, heightR;				// Rounded dimensions
	public int xMaxR, yMaxR;				// Rounded x and y max
	public Vector2 centerR;					// Center of box, rounded
	
	public List<Bounds> occupiedBounds;		// Bounds/space occupied by room/box

	public TreemapBox(float X, float Y, float W, float H, float A, Room RM)
	{
		occupiedBounds = new List<Bounds>();

		SetDimensions(X, Y, W, H);
		// Area is taken as given, so it can differ from width * height until CalcArea runs.
		area = A;
		
		room = RM;
		
		if(room != null)
		{
			boxName = room.roomName;
			
			maxNumDoors = RM.maxNumDoors;
		}
		
		RoundDimensions();
	}

	// Gets the dimensions of the box
	public virtual void SetDimensions(float X, float Y, float W, float H)
	{
		x = X;
		y = Y;
		width = W;
		height = H;
		xMax = X + W;
		yMax = Y + H;
		
		center = new Vector2(x + width / 2, y + height / 2);
		
		RoundDimensions();
	}

	// Rounds the dimensions of the box
	public virtual void RoundDimensions()
	{
		xR = (int)Mathf.Round(x);
		yR = (int)Mathf.Round(y);
		// Edges are rounded separately and width is derived from them, so boxes that share an edge
		// stay adjacent. Example: x 0.4, width 2.3 gives xR 0, xMaxR 3 and widthR 3, not 2.
		xMaxR = (int)Mathf.Round(x + width);
		yMaxR = (int)Mathf.Round(y + height);
		
		widthR = xMaxR - xR;
		heightR = yMaxR - yR;
		
		// widthR / 2 is integer division. Example: xR 0, widthR 3 gives centerR.x 1.
		centerR = new Vector2(Mathf.Round(xR + widthR / 2), Mathf.Round(yR + heightR / 2));
	}
	
	// Gets area of box
	public virtual void CalcArea()
	{
		area = width * height;
	}
}
