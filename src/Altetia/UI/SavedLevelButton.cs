/*
 * Sets a saved-level button's sprite and seed label, scrolls the surrounding list to center the
 * button when it is outside the visible panel, and hands the button to the options screen for
 * seed-input navigation once that reference has been assigned.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class SavedLevelButton : MonoBehaviour
{
	public UISprite levelSprite;
	public UILabel seedLabel;
	public GameObject deleteButton;
	public int seedInputDir;
	public LitterboxOptions litterboxOptions;
	
	public virtual void SetButtonValues (int ind, int seed)
	{
		SetLevelSprite(ind);
		SetSeedLabel(seed);
	}
	
	/// <summary>
	/// The sprite name is built from the index, so an index of 3 selects "LB_3".
	/// </summary>
	public virtual void SetLevelSprite (int ind) { levelSprite.spriteName = "LB_" + ind; }
	public virtual void SetSeedLabel (int seed) { seedLabel.text = seed.ToString(); }
	
	public virtual void CenterScrollViewOnButton () 
	{ 		
		// The corners of the button's own UISprite are used when it has one, and otherwise the
		// corners of levelSprite.
		Vector3[] widgetCorners = (this.gameObject.GetComponent(typeof(UISprite)) != null) ? ((UISprite)this.gameObject.GetComponent(typeof(UISprite))).worldCorners : levelSprite.worldCorners;
		// The clipping panel is looked up on the grandparent and the centering component on the
		// parent, so the button must sit two levels below the panel.
		if (!((UIPanel)this.transform.parent.parent.GetComponent(typeof(UIPanel))).IsVisible(widgetCorners[0],widgetCorners[1],widgetCorners[2],widgetCorners[3])) 
			((UICenterOnChild)this.transform.parent.GetComponent(typeof(UICenterOnChild))).CenterOn(this.transform);
	}
	
	public virtual void SetLastSelectedButton () { StartCoroutine_Auto(WaitAndSetLastSelectedButton()); }
	
	public virtual IEnumerator WaitAndSetLastSelectedButton ()
	{
		// Waits one frame at a time until litterboxOptions is assigned; if it never is, the
		// coroutine keeps polling.
		while(litterboxOptions == null)
			yield return null;

		litterboxOptions.SetSeedInputNav(this.gameObject, seedInputDir);
	}	
}
