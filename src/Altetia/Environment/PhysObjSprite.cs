/*
 * Shows a point value, a hit multiplier and a "new" marker on labels. SetPoints and SetMulti only
 * store values until UpdateLabels runs, while HitAnother raises the count and refreshes the labels
 * itself.
 */
using UnityEngine;

[System.Serializable]
public class PhysObjSprite : MonoBehaviour
{
	public UILabel pointLabel;
	public UILabel multiLabel;
	public GameObject newLabel;
	[HideInInspector]
	public bool isNew;
	private int pointValue;
	/// <summary>
	/// The count starts at 1, so the first HitAnother shows "x2".
	/// </summary>
	private int numHit     = 1;
	public virtual void HitAnother () 
	{ 
		numHit++;
		UpdateLabels();
	}
	public virtual void SetPoints (int pts) { pointValue = pts; }
	public virtual void SetMulti (int mult) { numHit = mult; }
	public virtual void UpdateLabels ()
	{
		newLabel.SetActive(isNew);
		// A value of -1 points blanks the label, and YarnHoarder mode adds a "$" prefix. The "n0"
		// format adds group separators for the current culture, so 1500 becomes "1,500" in en-US.
		if(LevelManager.currGameMode != null)
			pointLabel.text = (pointValue != -1) ? ((LevelManager.currGameMode.mode != GameModes.YarnHoarder) ? "" : "$") + pointValue.ToString("n0")
													: "";
		else
			pointLabel.text = (pointValue != -1) ? pointValue.ToString("n0") : "";
		// A negative count set through SetMulti hides the multiplier, and 0 shows "x0".
		multiLabel.text = (numHit >= 0) ? "x" + numHit.ToString() : "";
	}
}
