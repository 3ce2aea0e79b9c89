using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using InControl;
/* Script handles the Main Menu gui
 * 
 */
[System.Serializable]
public class NewMainMenu : MonoBehaviour
{
	public UICamera menuCamera; // NGUI camera that houses the UI
	public MoveMenuCamera mainCamScript; // Script to move the camera
	public GameObject catObj; // Object of the cat on the main panel
	public SkinnedMeshRenderer catMesh; // Cat's skinned mesh renderer
	public Animator catAnim; // Animation controller of main cat
	public RuntimeAnimatorController catAnimController; // Controller of main cat's animation states
	public List<string> catStateNames = new List<string>(); // Names of animation states of cat
	public GameObject loadingScreen; // Loading screen object
	
	// Panels
	[Header("Panels")]
	public GameObject homePanel; // Main panel
	public GameObject catSelectPanel; // Cat Selection panel
	public GameObject collectionPanel; // Collection panel
	public GameObject optionsPanel; // Options panel
	public OptionsPanel optionsDesktop; // Desktop options screen
	public OptionsPanel optionsConsole; // Console options screen
	public GameObject creditsPanel; // Credits panel
	public GameObject litterboxOptionsPanel; // Litterbox options panel
	
	// Scripts attached to panels
	public UIScrollBar creditsScrollBar; // Credits scroll bar
	public CatSelectMenu catSelectScr; // Cat selection script
	public CollectionMenu collectionScr; // Collection script
	public LitterboxOptions litterboxOptionsScr; // Litterbox options script
	
	// Buttons (on Start Panel)
	[Header("Buttons")]
	public GameObject tutorialButton; // Goto Physics tutorial
	public GameObject homeStart; // Home panel starting point
	public GameObject litterboxButton; // Goto Litterbox options
	public GameObject optionsButton; // Goto Options panel
	public GameObject catSelectStart; // Cat Selection panel starting point
	public GameObject collectionStart; // Collection panel starting point
	public GameObject optionsStart; // Options Panel starting point
	public GameObject creditsStart; // Credits panel starting point
	public GameObject creditsButton; // Goto Credits panel button
	public GameObject quitButton; // Quit Game (for controller)
	GameObject lastHomeButton; // Last home panel button selected
	
	// Other GameObjects/Scripts
	[Header("Other")]
	public UIScrollView creditsScroll; // Credits UI elements
	public AudioSource audioSourceUI; // Audio source for UI sounds
	public AudioClip navSound; // UI navigation sound
	public AudioClip selectSound; // UI selection sound
	public AudioClip cancelSound; // UI cancel sound
	public GameObject achNotif; // Achievement notification
	public UIKeyNavigation collectionButtonNav; // To remove tutorial button
	public UIKeyNavigation creditsButtonNav; // To remove tutorial button
	
	UIKeyNavigation quitKeyNav;
	
	InputDevice currDevice;
	
	bool caturdayChecked;
	bool catsChecked;
	
	public virtual void Start()
	{
		catSelectScr.UpdateCatArt();
		quitKeyNav = (UIKeyNavigation)quitButton.GetComponent(typeof(UIKeyNavigation));
		
		LevelManager.mainMenuLaunched = true;
		Time.timeScale = 1;
		
		ControlManager.optionsScript = (OptionsPanel)optionsDesktop.GetComponent(typeof(OptionsPanel));
		
		switch(LevelManager.currGUIState)
		{
		case LevelManager.GUIStates.MAIN:
			if(GameManager.saveData.statInts["TutorialComplete"] == 0)
				lastHomeButton = tutorialButton;
			else
				lastHomeButton = homeStart;
			LoadDefaultMenu();
			ShowHome();
			break;
		case LevelManager.GUIStates.LITTERBOXOPTIONS:
			LoadDefaultMenu();
			LitterboxClicked();
			CatSelectNextClicked();
			catSelectScr.selectedCatInd = LevelManager.currCatInd;
			catSelectScr.UpdateCatArt();
			lastHomeButton = litterboxButton;
			break;
		case LevelManager.GUIStates.OPTIONS:
			LoadDefaultMenu();
			OptionsClicked();
			lastHomeButton = optionsButton;

			if(!LevelManager.loadGameAfterTutorial)
			{
				ControlManager.optionsScript.ShowOther();
				UICamera.selectedObject = ControlManager.optionsScript.replayTutorialButton.gameObject;
			}

			break;
		}
		
		LevelManager.catAnimStates = new List<string>(catStateNames);	
		
		if(GameManager.achievementNotification == null)
			GameManager.achievementNotification = achNotif;
			
		GameManager.currUICamera = this.transform.GetChild(0).gameObject;
	}
	
	public virtual void LoadDefaultMenu()
	{
		catSelectPanel.SetActive(false);
		litterboxOptionsPanel.SetActive(false);
		collectionPanel.SetActive(false);
		optionsPanel.SetActive(false);
		creditsPanel.SetActive(false);
	}
	
	// Show/Hide Functions
	public virtual void ShowHome()
	{
		if(GameManager.saveData.statInts["TutorialComplete"] == 0)
		{
			tutorialButton.SetActive(true);
			homeStart.SetActive(false);
			litterboxButton.SetActive(false);
			collectionButtonNav.onUp = tutorialButton;
		}
		else
		{
			tutorialButton.SetActive(false);
			homeStart.SetActive(true);
			litterboxButton.SetActive(true);
			collectionButtonNav.onUp = litterboxButton;
		}
		
		homePanel.SetActive(true);
		UICamera.selectedObject = lastHomeButton;
		LevelManager.currGUIState = LevelManager.GUIStates.MAIN;
		LevelManager.isLitterbox = false;
	}
	
	public virtual void HideHome()
	{
		homePanel.SetActive(false);
	}
	
	// Button functionality
	public virtual void TutorialButtonClicked()
	{
		LevelManager.loadGameAfterTutorial = true;
		Application.LoadLevel("Tutorial");
	}
	
	public virtual void ObjectiveClicked()
	{
		LevelManager.isLitterbox = false;
		
		lastHomeButton = UICamera.selectedObject;
		homePanel.SetActive(false);
		ShowCatSelect();
		mainCamScript.MoveToCatSelect();
	}
	
	public virtual void LitterboxClicked()
	{
		LevelManager.isLitterbox = true;
		
		lastHomeButton = UICamera.selectedObject;
		homePanel.SetActive(false);
		ShowCatSelect();
		mainCamScript.MoveToCatSelect();
	}
	
	public virtual void CollectionClicked()
	{
		lastHomeButton = UICamera.selectedObject;
		homePanel.SetActive(false);
		
		collectionScr.Show();
		ShowCollection();
	}
	
	public virtual void OptionsClicked()
	{
		lastHomeButton = UICamera.selectedObject;
		homePanel.SetActive(false);
		ShowOptions();
	}
	
	public virtual void CreditsClicked()
	{
		lastHomeButton = UICamera.selectedObject;
		homePanel.SetActive(false);
		ShowCredits();
	}
	
	public virtual void QuitClicked() {Application.Quit();}
	
	public virtual void FeedbackClicked()
	{
#if UNITY_PS4
#else
		if(SteamManager.Initialized)
			Steamworks.SteamFriends.ActivateGameOverlayToWebPage("http://steamcommunity.com/app/<APP_ID>/discussions/1/<THREAD_ID>/");
		else
			Application.OpenURL("http://steamcommunity.com/app/<APP_ID>/discussions/1/");
#endif
	}
	
	public virtual void ReportBugClicked()
	{
#if UNITY_PS4
#else
		if(SteamManager.Initialized)
			Steamworks.SteamFriends.ActivateGameOverlayToWebPage("http://goo.gl/forms/<FORM_ID>");
		else
			Application.OpenURL("http://goo.gl/forms/<FORM_ID>");
#endif
	}
	
	public virtual void ReleaseNotesClicked()
	{
#if UNITY_PS4
#else
		if(SteamManager.Initialized)
			Steamworks.SteamFriends.ActivateGameOverlayToWebPage("https://docs.google.com/document/d/<DOCUMENT_ID>/edit?usp=sharing");
		else
			Application.OpenURL("https://docs.google.com/document/d/<DOCUMENT_ID>/edit?usp=sharing");
#endif
	}
		
	public virtual void ShowCatSelect()
	{
		catSelectPanel.SetActive(true);
		StartCoroutine(catSelectScr.SelectFirstCat());
		LevelManager.currGUIState = LevelManager.GUIStates.CATSELECT;
	}
	
	public virtual void HideCatSelect()
	{
		catSelectPanel.SetActive(false);
	}
	
	public virtual void CatSelectNextClicked()
	{
		if(LevelManager.isLitterbox == true)
		{
			HideCatSelect();
			ShowLitterboxOptions();
			UICamera.selectedObject = litterboxOptionsScr.startButton;
		}
		else
			StartGame();
	}
	
	public virtual IEnumerator SelectLitterboxButton()
	{
		yield return new WaitForSeconds(0.1f);
		UICamera.selectedObject = litterboxOptionsScr.startButton;
	}
	
	public virtual void StartGame()
	{
		LevelManager.doSetup = true;		
		Application.LoadLevel("ProceduralGeneration");
	}
	
	public virtual void ShowLitterboxOptions()
	{
		litterboxOptionsPanel.SetActive(true);
		LevelManager.currGUIState = LevelManager.GUIStates.LITTERBOXOPTIONS;
	}
	
	public virtual void HideLitterboxOptions()
	{
		litterboxOptionsPanel.SetActive(false);
	}
	
	public virtual void LitterboxOptionsBackClicked()
	{
		HideLitterboxOptions();
		ShowCatSelect();
		LevelManager.forceLevel = -1;
		LevelManager.setSeed = false;
	}
	
	public virtual void ShowCollection()
	{
		collectionPanel.SetActive(true);
		LevelManager.currGUIState = LevelManager.GUIStates.COLLECTION;
	}
	
	public virtual void HideCollection()
	{
		collectionPanel.SetActive(false);
	}
	
	public virtual void PopulateAchievementGridStart(bool useLocal)
	{
		PopulateAchievementGrid(useLocal);
	}
	
	public virtual void PopulateAchievementGrid(bool useLocal)
	{
		collectionScr.achievementsPopulated = true;
		GameObject tempObj = null;
		foreach(SteamStatsManager.Achievement ach in SteamStatsManager.AchievementList)
		{
			if(!ach.isSecret)
			{
				tempObj = NGUITools.AddChild(collectionScr.achievementGrid.gameObject, collectionScr.achievementEntry);
				tempObj.name = ach.achievementName;
				
				if(useLocal) // Use locally cached achievement data
				{
					tempObj.transform.GetChild(0).gameObject.GetComponent<UISprite>().spriteName =
						(ach.achievementLocallyAchieved == false ? "LockedAchievement" : ach.achievementID.ToString());
					tempObj.transform.GetChild(3).gameObject.GetComponent<UILocalize>().key =
						(ach.unlocksCat == true && ach.achievementLocallyAchieved == false ? "AchUnlocksCat" : "EmptyString");
				}
				else // Use Steam achievment data
				{
					tempObj.transform.GetChild(0).gameObject.GetComponent<UISprite>().spriteName =
						(ach.achievementAchieved == false ? "LockedAchievement" : ach.achievementID.ToString());
					tempObj.transform.GetChild(3).gameObject.GetComponent<UILocalize>().key =
						(ach.unlocksCat == true && ach.achievementAchieved == false ? "AchUnlocksCat" : "EmptyString");
				}
				
				tempObj.transform.GetChild(1).gameObject.GetComponent<UILocalize>().key =
					ach.achievementID + "_Name";
				tempObj.transform.GetChild(2).gameObject.GetComponent<UILocalize>().key =
					ach.achievementID + "_Desc";

				collectionScr.achievementGrid.Reposition();
			}
		}
	}

	public virtual void PopulateTypeGridStart()
	{
		StartCoroutine(PopulateTypeGrid());
	}
	
	public virtual IEnumerator PopulateTypeGrid()
	{
		collectionScr.objsPopulated = true;
		GameObject tempWidget = null;
		foreach(string entry in GameManager.saveData.objHitDict.Keys)
		{
			tempWidget = null;
			tempWidget = NGUITools.AddChild(collectionScr.typeGrid.gameObject, collectionScr.typeWidget);			
			tempWidget.name = "TW_" + entry;
			
			tempWidget.transform.GetChild(0).GetComponent<UILocalize>().key = "Type" + entry;
			tempWidget.transform.GetChild(3).GetComponent<UIScrollBar>().value = 0;
			StartCoroutine(PopulateObjGrid(entry, tempWidget.transform.GetChild(2).GetChild(0).GetComponent<UIGrid>()));
			
			collectionScr.typeGrid.Reposition();
			yield return null;
		}
		
		LevelManager.newPhysObjs.Clear();
	}
	
	public virtual IEnumerator PopulateObjGrid(string type, UIGrid objGrid)
	{
		GameObject tempObj = null;
		PhysObjSprite tempPOS = null;
		List<string> newObjs = new List<string>(LevelManager.newPhysObjs); // the type grid clears the list before this grid is done
		foreach(string obj in GameManager.saveData.objHitDict[type].Keys)
		{
			tempObj = null;
			tempPOS = null;
			tempObj = NGUITools.AddChild(objGrid.gameObject, collectionScr.objSprite);
			tempObj.name = "POS_" + obj;
			
			tempPOS = (PhysObjSprite)tempObj.GetComponent(typeof(PhysObjSprite));
			if(GameManager.saveData.objHitDict[type][obj] == 0)
			{
				tempObj.GetComponent<UISprite>().spriteName = "QuestionMark";
				tempPOS.SetMulti(0);
			}
			else
			{
				tempObj.GetComponent<UISprite>().spriteName = obj;
				tempPOS.SetMulti(GameManager.saveData.objHitDict[type][obj]);
			}
			tempPOS.SetPoints(-1);
			
			if(newObjs.Contains(obj))
				tempPOS.isNew = true;
			else
				tempPOS.isNew = false;
			
			tempPOS.UpdateLabels();
			
			objGrid.Reposition();
			yield return null;
		}
	}
	
	public virtual void PopulateThumbGridStart()
	{
		StartCoroutine(PopulateThumbGrid());
	}
	
	public virtual IEnumerator PopulateThumbGrid()
	{
		collectionScr.gridPopulated = true;
		GameObject tempButton = null;
		string texPath = string.Empty;
		UISprite tempUISprite = null;
		
		for(int phInd = 0; phInd < GameManager.totalPhotos; phInd++)
		{
			tempButton = NGUITools.AddChild(collectionScr.photoGrid.gameObject, collectionScr.thumbButton);
			tempUISprite = tempButton.GetComponent(typeof(UISprite)) as UISprite;

			EventDelegate.Add(tempButton.GetComponent<UIEventTrigger>().onHoverOver, collectionScr.PhotoHovered);
			EventDelegate.Add(tempButton.GetComponent<UIEventTrigger>().onSelect, collectionScr.PhotoSelected);
			
			if(GameManager.PhotoIsUnlocked(phInd))
			{
				// Check against different layouts
				if(phInd < collectionScr.catPhotos.landscapePhotos.Count)
				{
					texPath = "Cats/Landscape/" + collectionScr.catPhotos.landscapePhotos[phInd];
					tempButton.name = "CL_" + collectionScr.catPhotos.landscapePhotos[phInd];
					tempUISprite.width = 80;
					tempUISprite.height = 62;
				}
				else if(phInd < (collectionScr.catPhotos.landscapePhotos.Count + collectionScr.catPhotos.portraitPhotos.Count))
				{
					texPath = "Cats/Portrait/" + collectionScr.catPhotos.portraitPhotos[phInd - collectionScr.catPhotos.landscapePhotos.Count];
					tempButton.name = "CP_" + collectionScr.catPhotos.portraitPhotos[phInd - collectionScr.catPhotos.landscapePhotos.Count];
					tempUISprite.width = 62;
					tempUISprite.height = 80;
				}
				else if(phInd < (collectionScr.catPhotos.landscapePhotos.Count + collectionScr.catPhotos.portraitPhotos.Count
					+ collectionScr.catPhotos.squarePhotos.Count))
				{
					texPath = "Cats/Square/" + collectionScr.catPhotos.squarePhotos[phInd - collectionScr.catPhotos.landscapePhotos.Count 
						- collectionScr.catPhotos.portraitPhotos.Count];
					tempButton.name = "CS_" + collectionScr.catPhotos.squarePhotos[phInd - collectionScr.catPhotos.landscapePhotos.Count 
						- collectionScr.catPhotos.portraitPhotos.Count];
					tempUISprite.width = 80;
					tempUISprite.height = 80;
				}
				else if(phInd < (collectionScr.catPhotos.landscapePhotos.Count + collectionScr.catPhotos.portraitPhotos.Count + collectionScr.catPhotos.squarePhotos.Count
					+ collectionScr.otherPhotos.landscapePhotos.Count))
				{
					texPath = "OtherPets/Landscape/" + collectionScr.otherPhotos.landscapePhotos[phInd - collectionScr.catPhotos.landscapePhotos.Count 
						- collectionScr.catPhotos.portraitPhotos.Count - collectionScr.catPhotos.squarePhotos.Count];
					tempButton.name = "OL_" + collectionScr.otherPhotos.landscapePhotos[phInd - collectionScr.catPhotos.landscapePhotos.Count 
						- collectionScr.catPhotos.portraitPhotos.Count - collectionScr.catPhotos.squarePhotos.Count];
					tempUISprite.width = 80;
					tempUISprite.height = 62;
				}
				else if(phInd < (collectionScr.catPhotos.landscapePhotos.Count + collectionScr.catPhotos.portraitPhotos.Count + collectionScr.catPhotos.squarePhotos.Count
					+ collectionScr.otherPhotos.landscapePhotos.Count + collectionScr.otherPhotos.portraitPhotos.Count))
				{
					texPath = "OtherPets/Portrait/" + collectionScr.otherPhotos.portraitPhotos[phInd - collectionScr.catPhotos.landscapePhotos.Count 
						- collectionScr.catPhotos.portraitPhotos.Count - collectionScr.catPhotos.squarePhotos.Count - collectionScr.otherPhotos.landscapePhotos.Count];
					tempButton.name = "OP_" + collectionScr.otherPhotos.portraitPhotos[phInd - collectionScr.catPhotos.landscapePhotos.Count 
						- collectionScr.catPhotos.portraitPhotos.Count - collectionScr.catPhotos.squarePhotos.Count - collectionScr.otherPhotos.landscapePhotos.Count];
					tempUISprite.width = 62;
					tempUISprite.height = 80;
				}
				else if(phInd < (collectionScr.catPhotos.landscapePhotos.Count + collectionScr.catPhotos.portraitPhotos.Count + collectionScr.catPhotos.squarePhotos.Count
					+ collectionScr.otherPhotos.landscapePhotos.Count + collectionScr.otherPhotos.portraitPhotos.Count + collectionScr.otherPhotos.squarePhotos.Count))
				{
					texPath = "OtherPets/Square/" + collectionScr.otherPhotos.squarePhotos[phInd - collectionScr.catPhotos.landscapePhotos.Count 
						- collectionScr.catPhotos.portraitPhotos.Count - collectionScr.catPhotos.squarePhotos.Count - collectionScr.otherPhotos.landscapePhotos.Count 
						- collectionScr.otherPhotos.portraitPhotos.Count];
					tempButton.name = "OS_" + collectionScr.otherPhotos.squarePhotos[phInd - collectionScr.catPhotos.landscapePhotos.Count 
						- collectionScr.catPhotos.portraitPhotos.Count - collectionScr.catPhotos.squarePhotos.Count - collectionScr.otherPhotos.landscapePhotos.Count 
						- collectionScr.otherPhotos.portraitPhotos.Count];
					tempUISprite.width = 80;
					tempUISprite.height = 80;
				}
				
				tempButton.transform.GetChild(0).GetChild(0).GetComponent<UITexture>().mainTexture = Resources.Load(texPath) as Texture2D;
			}
			else
			{
				tempButton.transform.GetChild(0).GetChild(0).GetComponent<UITexture>().mainTexture = collectionScr.lockTex;
				tempUISprite.width = 80;
				tempUISprite.height = 80;
			}
			
			if(phInd == 0)
				collectionScr.chosenPhoto = tempButton.name;
			
			collectionScr.photoGrid.Reposition();
			
			yield return null;
		}
	}
	
	public virtual void ShowOptions()
	{
		optionsPanel.SetActive(true);
		LevelManager.currGUIState = LevelManager.GUIStates.OPTIONS;
		optionsConsole.gameObject.SetActive(false);
		optionsDesktop.gameObject.SetActive(true);
		optionsDesktop.Show();
	}
	
	public virtual void HideOptions()
	{
		optionsDesktop.GetOptionPrefs();
		optionsDesktop.UpdateLabels();
		optionsDesktop.gameObject.SetActive(false);
		optionsPanel.SetActive(false);
	}
	
	public virtual void OptionsSaveClicked()
	{
		optionsDesktop.SaveClicked();
	}
	
	public virtual void OptionsResetClicked()
	{
		optionsDesktop.ResetClicked();
	}
	
	public virtual void OptionsBackClicked()
	{
		if(ControlManager.optionsScript.currScreen == OptionScreens.EditBindings)
			ControlManager.optionsScript.ShowControls();
		else
		{
			ShowHome();
			HideOptions();
			int resX = PlayerPrefs.GetInt("ResolutionWidth",Screen.currentResolution.width);
			int resY = PlayerPrefs.GetInt("ResolutionHeight",Screen.currentResolution.height);
			int fullscreen = PlayerPrefs.GetInt("Fullscreen",1);
			Screen.SetResolution(resX,resY,(fullscreen==0?false:true));
		}
	}

	public virtual void ShowCredits()
	{
		creditsPanel.SetActive(true);
		UICamera.selectedObject = creditsStart;
		LevelManager.currGUIState = LevelManager.GUIStates.CREDITS;
	}
	
	public virtual void HideCredits()
	{
		creditsScrollBar.value = 0;
		creditsPanel.SetActive(false);
	}
	
	public virtual void CatAnimationFinished()
	{
		int stateInd = Random.Range(0, catStateNames.Count);
		catAnim.Play(catStateNames[stateInd], 0, 0);
	}
	
	public virtual void PlayNavSound()
	{
	}
	
	public virtual void PlaySelectSound()
	{
	}
	
	public virtual void PlayCancelSound()
	{
	}
}
