/*
 * Runs a cat selection screen: it builds one button per catList entry, tracks which cat is hovered
 * or selected, and swaps a 3D preview model and the name plate to match. Each button's name holds
 * its cat index as text, which the hover and select handlers parse back, so PopulateCatSelect must
 * run before those handlers fire. Clicking an unlocked cat writes it to LevelManager, moves a
 * highlight over its button and shows the go button. Cancel input first undoes a choice and, when
 * nothing is chosen, returns to the home screen.
 */
using System.Collections;using System.Collections.Generic;using System;
using UnityEngine;using Object = UnityEngine.Object;
using InControl; 
[Serializable]
public class CatSelectMenu : MonoBehaviour{
	public CatList catList;
	public GameObject buttonPrefab;
	public UIGrid buttonGrid;
	public UILabel namePlate;
	public GameObject goButton;public GameObject buttonHighlight;
	private GameObject selectedButton;
	private bool catChosen;
	private GameObject startButton;
	/// <summary>
	/// Index into catList.catList of the cat being previewed; it can point at a locked cat, and
	/// only CatButtonClicked commits it to LevelManager.
	/// </summary>
	[HideInInspector]public int selectedCatInd;
	public NewMainMenu menuScript;
	private GameObject highlight;
	/// <summary>
	/// Stops PopulateCatSelect from adding a second set of buttons; ResetCats clears it to force a
	/// rebuild.
	/// </summary>
	private bool catsPopulated;
	private GameObject lastSelectedButton;
	public Texture2D lockedTex;
	/// <summary>
	/// The cat 0 name set here is overwritten by UpdateCatArt with the saved cat's name; (-10,-10)
	/// is the off-screen parking spot for the highlight, reused wherever a choice is cleared.
	/// </summary>
	public virtual void Start (){PopulateCatSelect();selectedCatInd = LevelManager.currCatInd;LevelManager.currCat = catList.catList[selectedCatInd];namePlate.text = catList.catList[0].catName;UpdateCatArt();goButton.SetActive(false);highlight = NGUITools.AddChild(this.gameObject, buttonHighlight);Vector3 highlightPos = highlight.transform.position;highlightPos.x = -10;highlightPos.y = -10;highlight.transform.position = highlightPos;}
	/// <summary>
	/// Start while a cat is chosen moves focus to the go button; Cancel clears a choice if there is
	/// one, otherwise hides this menu and goes home.
	/// </summary>
	public virtual void Update (){if(catChosen){if(ControlManager.currActions.UIStart.WasPressed) UICamera.selectedObject = goButton; }if(ControlManager.currActions.UICancel.WasPressed){if(catChosen){catChosen = false;highlight.transform.position = new Vector3(-10, -10, 0);goButton.SetActive(false);
				if((UICamera.selectedObject == null) || (!NGUITools.GetActive(UICamera.selectedObject))) //only do this if we haven't gone back to the start button selection yet
				{	UICamera.currentScheme = UICamera.ControlScheme.Controller;
					UICamera.selectedObject = lastSelectedButton;}}else{menuScript.HideCatSelect();
			menuScript.mainCamScript.MoveToStart();menuScript.ShowHome();BackButtonClicked();}}}
	
	/// <summary>
	/// Locked cats keep the prefab's default sprite; button 0 is kept as startButton for
	/// SelectFirstCat to focus.
	/// </summary>
	public virtual void  PopulateCatSelect (){if (catsPopulated){return;}catsPopulated = true;for(int i = 0; i < catList.catList.Length;i++){var catButton = (GameObject)NGUITools.AddChild(buttonGrid.gameObject, buttonPrefab);catButton.name = i.ToString();if(GameManager.saveData.catsUnlocked[i]) catButton.transform.GetChild(0).GetComponent<UISprite>().spriteName = catList.catList[i].catName;UIEventTrigger buttonTrigger = catButton.GetComponent<UIEventTrigger>();
			EventDelegate.Add(buttonTrigger.onHoverOver, CatHovered);EventDelegate.Add(buttonTrigger.onSelect, CatSelected);UIEventListener.Get(catButton).onClick = delegate(GameObject go) { CatButtonClicked(); };if(i == 0) startButton = catButton;}buttonGrid.Reposition();}
	
	
	public virtual void OnEnable (){if(LevelManager.isLitterbox) goButton.transform.GetChild(0).gameObject.GetComponent<UILabel>().text = Localization.Get("Next");else goButton.transform.GetChild(0).gameObject.GetComponent<UILabel>().text = Localization.Get("Go!");}
	
	/// <summary>
	/// Waits frame by frame until the buttons exist, then focuses the first one only if no active
	/// object already has focus.
	/// </summary>
	public virtual IEnumerator SelectFirstCat (){while(startButton == null) yield return null;if((UICamera.selectedObject == null) || (!NGUITools.GetActive(UICamera.selectedObject)))
		{UICamera.currentScheme = UICamera.ControlScheme.Controller;UICamera.selectedObject = startButton;}}
	
	
	public virtual void CatHovered (){selectedCatInd = int.Parse(UICamera.hoveredObject.name);selectedButton = UICamera.hoveredObject;if(!catChosen) UpdateCatArt();}
	/// <summary>
	/// Reacts only when the last input came from a device binding, leaving pointer input to
	/// CatHovered.
	/// </summary>
	public virtual void CatSelected (){if(ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource"){selectedCatInd =  int.Parse(UICamera.selectedObject.name);selectedButton = UICamera.selectedObject;if(!catChosen) UpdateCatArt();}}
	
	/// <summary>
	/// Builds a new preview from the cat's prefab, copying the old preview's parent, local
	/// transform and capsule collider settings before the old object is destroyed and replaced in
	/// menuScript.catObj.
	/// </summary>
	public virtual void UpdateCatArt (){var newObj = (GameObject)GameObject.Instantiate(catList.catList[selectedCatInd].catPrefab);SkinnedMeshRenderer skinRend = null;Animator anim = null;var oldCapsule = (CapsuleCollider)menuScript.catObj.GetComponent(typeof(CapsuleCollider));var oldCatAnimManager = (CatAnimationManager)menuScript.catObj.GetComponent(typeof(CatAnimationManager));
		newObj.transform.parent = menuScript.catObj.transform.parent;newObj.transform.localPosition = menuScript.catObj.transform.localPosition;newObj.transform.localRotation = menuScript.catObj.transform.localRotation;newObj.transform.localScale = menuScript.catObj.transform.localScale;var newCapsule = newObj.AddComponent(typeof (CapsuleCollider)) as CapsuleCollider;
		newCapsule.center = oldCapsule.center;newCapsule.radius = oldCapsule.radius;newCapsule.height = oldCapsule.height;newCapsule.direction = oldCapsule.direction;var newCatAnimManager = newObj.AddComponent(typeof (CatAnimationManager)) as CatAnimationManager;newCatAnimManager.thisAnimator = (Animator)newObj.GetComponent(typeof(Animator));
		Destroy(menuScript.catObj);menuScript.catObj = newObj;menuScript.catObj.name = "MenuCat";skinRend = (SkinnedMeshRenderer)newObj.GetComponentInChildren(typeof(SkinnedMeshRenderer));anim = (Animator)newObj.GetComponent(typeof(Animator));anim.runtimeAnimatorController = menuScript.catAnimController;
		
		// Overrides the copied scale with ten times the cat's own scale, so a scale of 0.1 gives
		// (1,1,1).
		menuScript.catObj.transform.localScale = 10 *  new Vector3(catList.catList[selectedCatInd].scale,catList.catList[selectedCatInd].scale,catList.catList[selectedCatInd].scale);
		// Locked cats keep their fur material but show lockedTex instead of their fur texture.
		if(GameManager.saveData.catsUnlocked[selectedCatInd]) { skinRend.material = catList.catList[selectedCatInd].furMat;skinRend.material.mainTexture = catList.catList[selectedCatInd].furTex;}
		else{skinRend.material = catList.catList[selectedCatInd].furMat;skinRend.material.mainTexture = lockedTex;}skinRend.material.SetFloat("_OutlineWidth", 0.012f);
		
		// Starts a random state at a random normalized time so the preview does not always open on
		// the same frame.
		anim.Play(menuScript.catStateNames[UnityEngine.Random.Range(0,menuScript.catStateNames.Count)],0,UnityEngine.Random.Range(0f,1f));
		// Replaces text tokens in the stored name with accented letters, so "%ntilde%" becomes ñ.
		string name = catList.catList[selectedCatInd].catName;if(name.Contains("%ntilde%")) name = name.Replace("%ntilde%", "ñ");
		// Locked cats get a suffix, for example " (LOCKED)" if the localized text is "Locked".
		if(name.Contains("%eacute%")) name = name.Replace("%eacute%", "é");namePlate.text = name + (GameManager.saveData.catsUnlocked[selectedCatInd]? "" : " (" +Localization.Get("Locked").ToUpper() + ")");}
	
	/// <summary>
	/// Ignored for locked cats; the first click commits, a click on the already chosen cat
	/// un-chooses it, and a click on a different cat switches to it. lastSelectedButton lets Cancel
	/// return focus to the cat grid.
	/// </summary>
	public virtual void CatButtonClicked (){if(GameManager.saveData.catsUnlocked[selectedCatInd]){if(!catChosen){catChosen = true;LevelManager.currCat = catList.catList[selectedCatInd];LevelManager.currCatInd = selectedCatInd;highlight.transform.position = selectedButton.transform.position;goButton.SetActive(true);lastSelectedButton = UICamera.selectedObject;
			UICamera.currentScheme = UICamera.ControlScheme.Controller;UICamera.selectedObject = goButton;}else{if(LevelManager.currCat == catList.catList[selectedCatInd]){catChosen = false;highlight.transform.position = new Vector3(-10, -10, 0);goButton.SetActive(false);}else{LevelManager.currCat = catList.catList[selectedCatInd];
				LevelManager.currCatInd = selectedCatInd;highlight.transform.position = selectedButton.transform.position;lastSelectedButton = UICamera.selectedObject;UICamera.currentScheme = UICamera.ControlScheme.Controller;UICamera.selectedObject = goButton;UpdateCatArt();
			}}}}
	
	/// <summary>
	/// If the previewed cat is locked the preview falls back to cat 0; LevelManager.currCat is left
	/// as it was.
	/// </summary>
	public virtual void BackButtonClicked (){if(!GameManager.saveData.catsUnlocked[selectedCatInd]){selectedCatInd = 0;UpdateCatArt();}catChosen = false;  highlight.transform.position = new Vector3(-10,-10,0); goButton.SetActive(false);}
	
	public virtual IEnumerator ResetCats (){
		// Walks backwards because removing a child shifts the indices of the ones after it;
		// DestroyImmediate empties the grid at once so Reposition sees no buttons.
		for (int i = buttonGrid.transform.childCount - 1; i >= 0; i--) 
		{    		
			DestroyImmediate(buttonGrid.transform.GetChild(i).gameObject);   
		}
		buttonGrid.Reposition();
		// Waits one frame, then clears the guard so PopulateCatSelect rebuilds every button.
		yield return null;catsPopulated = false;PopulateCatSelect();}
}
