/*
 * Centers the parent's scroll content on this button when the button's corners are not all visible
 * in the panel three levels up.
 */
using UnityEngine;

[System.Serializable]
public class PhotoThumbButton : MonoBehaviour
{
	public UISprite thisSprite;

	public virtual void CenterScrollViewOnButton () 
	{		
		// Uses a UISprite on this object if there is one, and falls back to thisSprite otherwise.
		Vector3[] widgetCorners = (this.gameObject.GetComponent(typeof(UISprite)) != null) ? ((UISprite)this.gameObject.GetComponent(typeof(UISprite))).worldCorners : thisSprite.worldCorners;
		if (!((UIPanel)this.transform.parent.parent.parent.GetComponent(typeof(UIPanel))).IsVisible(widgetCorners[0],widgetCorners[1],widgetCorners[2],widgetCorners[3])) 
			((UICenterOnChild)this.transform.parent.GetComponent(typeof(UICenterOnChild))).CenterOn(this.transform);
	}
}
