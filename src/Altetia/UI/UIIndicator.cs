/*
 * Keeps a label placed over a world target's screen position, held inside a border of the
 * viewport. An arrow sprite is rotated toward targets that are pushed to the edge, and the label
 * can flash between two colors and shrink with distance. Start caches the camera and label that
 * Update and FixedUpdate rely on, and the object destroys itself once the target is gone.
 */
using System;
using UnityEngine;

[System.Serializable]
public class UIIndicator : MonoBehaviour
{
	public Transform target;
	public Vector3 offset = Vector3.zero;
	public Vector2 clampBorderSize = new Vector2(0.1f, 0.1f);
	public Camera playerCamera;
	public Camera playerUICamera;
	public Color color1;
	public Color color2;
	public bool flashColors;
	public bool distanceScale;
	public Transform arrowSprite;
	
	private Camera cam;
	private Transform thisTransform;
	private Transform camTransform;
	private UILabel thisUILabel;
	
	public virtual void Start () 
	{
		thisTransform = this.transform;
		cam = playerCamera;
		camTransform = cam.transform;
		thisUILabel = (UILabel)this.GetComponent(typeof(UILabel));
		thisUILabel.color = color1;
	}
	
	public virtual void Update ()
	{
		if(target == null)
		{
			Destroy(this.gameObject);
			return;
		}
		
		if(flashColors)
			thisUILabel.color = Color.Lerp(color1, color2, Mathf.PingPong(Time.time*2, 1));
		Vector3 point = playerCamera.WorldToViewportPoint(target.transform.position + offset);		
		// A negative z means the target is behind the camera, where viewport coordinates come out
		// mirrored. So x is snapped to the opposite side border (x 0.7 becomes 0.1) and y is
		// inverted.
		if(point.z < 0)
		{
			point = ClampViewportValue(point);
		    point.x = point.x >= 0.5f ? clampBorderSize.x : 1-clampBorderSize.x;
			point.y = Mathf.Clamp(1-point.y, clampBorderSize.y, 1-clampBorderSize.y);
			point.z = 0; 
		}
		else
		{
			point = new Vector3(Mathf.Clamp(point.x, clampBorderSize.x, 1-clampBorderSize.x),
								Mathf.Clamp(point.y, clampBorderSize.y, 1-clampBorderSize.y),
								point.z);
		}
		// These bounds are fixed at 0.1 and 0.9 rather than taken from clampBorderSize. A point
		// clamped onto the default border fails the strict test, so its arrow is rotated.
		if(point.x > 0.1f && point.x < 0.9f && point.y > 0.1f && point.y < 0.9f)
		{
			var tempArrowRot  = arrowSprite.rotation;
			var eulerTempRot  = tempArrowRot.eulerAngles;
			eulerTempRot.z    = 0;
			tempArrowRot.eulerAngles = eulerTempRot;
			arrowSprite.rotation = tempArrowRot;
		}
		else
		{		
			//calculate the angle which the arrow should point
			var viewDir = new Vector2(point.x - 0.5f, point.y - 0.5f).normalized; //you also need directional vetor, and normalize it
			// For a target straight to the right, viewDir is (1,0), which gives 0 − 270 = −270
			// degrees, the same as 90.
			var angle = Mathf.Atan2(viewDir.y, viewDir.x)*Mathf.Rad2Deg - 270; //calculate the rotation angle you want your arrow to be
			var tempArrowRot  = arrowSprite.rotation;
			var eulerTempRot  = tempArrowRot.eulerAngles;
			eulerTempRot.z    = angle;
			tempArrowRot.eulerAngles = eulerTempRot;
			arrowSprite.rotation = tempArrowRot;
		}
		thisUILabel.transform.position = playerUICamera.ViewportToWorldPoint(point);
	}
	
	
    public virtual Vector3 ClampViewportValue (Vector3 viewportPoint) 
    {
		var relToCenter     = new Vector3(0.5f, 0.5f, 0f);
		var fromCenterPoint = viewportPoint-relToCenter;
		// When the smaller offset from center reaches 0.5, the point is scaled toward the center
		// until that offset is 0.5. For example, (2.5,1.5) has offset (2,1), so it is scaled by
		// 0.5 to (1.5,1.0).
		var unitsOut        = Mathf.Min(Mathf.Abs(fromCenterPoint.x), Mathf.Abs(fromCenterPoint.y));
		return (unitsOut < 0.5f) ? viewportPoint : relToCenter + (fromCenterPoint*(0.5f/unitsOut));
    }
	
	public virtual void FixedUpdate ()
	{
		if(distanceScale && target != null && thisUILabel != null)
		{
			// The scale is 2 at distance 0 and drops by 0.033 per unit, reaching the 0.5 floor at
			// about 45 units.
			var localScaleFactor  = Mathf.Max(0.5f, 2 - (0.033f)*Vector3.Distance(target.position, playerCamera.transform.position));
			var tempLab           = thisUILabel.transform.localScale;
			tempLab.x             = localScaleFactor;
			thisUILabel.transform.localScale = tempLab;
			tempLab               = thisUILabel.transform.localScale;
			tempLab.y             = localScaleFactor;
			thisUILabel.transform.localScale = tempLab;
			// Depth stays between 25 and 27, so closer and larger labels are drawn above farther
			// ones.
			thisUILabel.depth     = (int)(25 + Mathf.Round(localScaleFactor));
		}
	}
}
