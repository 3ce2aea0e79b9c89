/*
 * Drives an options menu with three tabs: controls (including a rebinding sub-screen),
 * audio/visual, and other. It loads settings from PlayerPrefs into private fields. Slider, toggle
 * and arrow callbacks then change those fields and usually apply them at once. Save writes only
 * the fields of the tab shown, chosen by currScreen. Each tab-switch method sets which panel is
 * active, raises the chosen tab's sprite depth, and rewires UIKeyNavigation so controller focus
 * moves between the tab strip, the page and the bottom buttons. Reset and Save share
 * EnableSaveButtons/DisableSaveButtons, which gate whether there is anything to save.
 */
using UnityEngine;
using System.Collections.Generic;
using InControl;

[System.Serializable]
public class OptionsPanel : MonoBehaviour
{
	/// <summary>
	/// inGame picks between pause-menu and main-menu use: it sets tab sprite depths, whether cancel
	/// returns to the main menu, and the back button's handler after editing bindings.
	/// </summary>
	[Header("General")]
	public bool inGame;
	public GameObject startObject;
	public UIButton resetButton;
	public UIButton saveButton;
	public UIButton backButton;
	public UIButton controlsButton;
	public Collider controlsButtonCollider;
	public UIButton audioVisualButton;
	public Collider audioVisualButtonCollider;
	public UIButton otherButton;
	public Collider otherButtonCollider;
	public bool hasOtherPage;
	/// <summary>
	/// Read by Update, ResetClicked and Save to decide which settings cancel, reset and save act
	/// on.
	/// </summary>
	public OptionScreens currScreen;

	[Header("Controls")]
	public GameObject controlsWidget;
	public GameObject editBindingsButton;
	public GameObject mainControlsWidget;
	public GameObject bindingWidget;
	public UILabel sensitivityLabel;
	public UISlider sensitivitySlider;
	public UILabel fovLabel;
	public UISlider fovSlider;
	public UIToggle invertYButton;
	public UIToggle invertXButton;
	public UIToggle crouchButton;
	public GameObject bindingButton;
	public UIGrid bindingGrid;
	public UIScrollView bindingScroll;
	public UIScrollBar bindingScrollBar;

	[HideInInspector]
	public List<GameObject> bindingButtonList = new List<GameObject>();
	bool bindingsPopulated;

	/// <summary>
	/// While true, cancel on the bindings screen is ignored, and further binding clicks only record
	/// the button and re-enable saving.
	/// </summary>
	public bool currentlyListening;
	/// <summary>
	/// Actions before this index get no binding button and are skipped when listening is cancelled.
	/// </summary>
	private int actStartInd = 7;
	
	[HideInInspector]
	public BindingSource oldBinding;
	[HideInInspector]
	public BindingSource tempBinding;

	GameObject currBindButton;
	GameObject startBindingButton;

	[Header("Audio/Visual")]
	public GameObject audioVisualWidget;
	public UIToggle fullscreenToggle;
	public UILabel newQualityLabel;
	private int qualityInd;
	/// <summary>
	/// Copy of QualitySettings.names taken in Awake; qualityInd indexes into it and wraps at both
	/// ends.
	/// </summary>
	private List<string> qualityNames = new List<string>();
	public GameObject resolutionButton;
	public UILabel newResolutionLabel;
	private int resolutionInd;
	public UISlider musicSlider;
	public UISlider effectsSlider;
	public AudioClip effectsSound;
	public UIToggle flashyToggle;

	[Header("Other")]
	public GameObject otherWidget;
	public UILabel langLabel;
	public GameObject langArrowRight;
	public GameObject langArrowLeft;
	public UIButton deleteDataButton;
	public UIButton replayTutorialButton;
	public GameObject deleteDataConfirm;
	public GameObject deleteDataConfirmStart;

	[SerializeField]
	private Languages currLang;
	public UILabel copyrightLabel;

	[Header("Languages")]
	public UIFont englishFont;
	public Texture2D englishLogo;
	public UIFont japaneseFont;
	public Texture2D japaneseLogo;
	public UITexture mainLogo;

	[Header("Scripts")]
	public NewMainMenu mainMenuScr;
	public CollectionMenu collectionScr;
	public CatSelectMenu catSelectScr;
	public CreditsScript creditsScr;

	[Header("In-Game UI")]
	public UILabel saveLevelButtonLabel;
	public UILabel timerLabel;

	[Header("Misc.")]
	public List<AudioSourceControl> audioControllers = new List<AudioSourceControl>();
	public Camera playerCamera;

	InputDevice currDevice;
	
	private float sensitivity;
	private int FOV;
	private bool invertYBool;
	private bool invertXBool;
	private bool toggleCrouch;
	private string qualityName;
	private int resWidth;
	private int resHeight;
	[HideInInspector]
	public bool fllscrnBool;
	private int musicVol;
	private int effectsVol;
	private bool flashyBool;

	UIKeyNavigation resetButtonNav;
	UIKeyNavigation saveButtonNav;
	UIKeyNavigation backButtonNav;
	UIKeyNavigation controlsButtonNav;
	UIKeyNavigation audioVisualButtonNav;
	UIKeyNavigation otherButtonNav;

	public SimpleSmoothMouseLook cameraLook;

	/// <summary>
	/// True only until the first Update, which runs DisableSaveButtons once after the prefs are
	/// loaded.
	/// </summary>
	bool doUpdate;

	public virtual void Awake()
	{
		// Start by getting the current game language.
		currLang = (Languages)System.Enum.Parse(typeof(Languages), Localization.language);
		// Enum.Parse throws if the localization language name is not a Languages member.
		doUpdate = true;
		resetButtonNav 		= (UIKeyNavigation)resetButton.gameObject.GetComponent(typeof(UIKeyNavigation));
		saveButtonNav 		= (UIKeyNavigation)saveButton.gameObject.GetComponent(typeof(UIKeyNavigation));
		if(backButton != null)
			backButtonNav 		= (UIKeyNavigation)backButton.gameObject.GetComponent(typeof(UIKeyNavigation));
		controlsButtonNav 	= (UIKeyNavigation)controlsButton.gameObject.GetComponent(typeof(UIKeyNavigation));
		audioVisualButtonNav = (UIKeyNavigation)audioVisualButton.gameObject.GetComponent(typeof(UIKeyNavigation));
		if(hasOtherPage)
			otherButtonNav = (UIKeyNavigation)otherButton.gameObject.GetComponent(typeof(UIKeyNavigation));
		// Prefill the list of qualities
		foreach(string qualName in QualitySettings.names)
		{
			qualityNames.Add(qualName);
		}
		// Loads prefs only after qualityNames is filled, because GetOptionPrefs checks the saved
		// quality name against that list.
		GetOptionPrefs();

		if(newQualityLabel) newQualityLabel.text = Localization.Get(qualityName);

		resWidth = Screen.currentResolution.width;
		resHeight = Screen.currentResolution.height;
		if(newResolutionLabel) newResolutionLabel.text = (resWidth + " x " + resHeight);
	}
	
	public virtual void Show()
	{
		// If the selected object isn't set/active, set it to the start object.
		if(UICamera.selectedObject == null || !NGUITools.GetActive(UICamera.selectedObject))
		{
			// Forces controller scheme and the start object so keyboard or pad navigation has a
			// focused widget when the panel opens.
			UICamera.currentScheme = UICamera.ControlScheme.Controller;
			UICamera.selectedObject = startObject;
		}
		// Either way, we want to get the preferences.
		GetOptionPrefs();
		UpdateLabels();
		ShowControls();
	}

	public virtual void Update()
	{
		currDevice = InputManager.ActiveDevice;

		if(doUpdate)
		{
			DisableSaveButtons();
			doUpdate = false;
		}
		if (controlsWidget.activeSelf == true && bindingScrollBar != null)
		{
			// A full stick deflection of 1 moves the scrollbar by 1/16 = 0.0625 per frame; the
			// mouse wheel is only read when the stick is centred.
			if(currDevice.RightStickY.Value != 0)
				bindingScrollBar.value -= currDevice.RightStickY.Value / 16.0f;
			else if(Input.GetAxis("Mouse ScrollWheel") != 0)
				bindingScrollBar.value -= Input.GetAxis("Mouse ScrollWheel") / 2.0f;
		}

		// Cancel leaves the bindings sub-screen, or closes options to the main-menu home screen;
		// in game the main tabs ignore it here.
		if (ControlManager.currActions.UICancel.WasPressed)
		{
			switch (currScreen)
			{
			case OptionScreens.EditBindings:
				if (!currentlyListening)
					EditBindingsBackClicked();
				break;
			case OptionScreens.MainControls:
			case OptionScreens.AudioVisual:
			case OptionScreens.Other:
				if (!inGame) 
				{
					mainMenuScr.HideOptions();
					mainMenuScr.ShowHome();
				}
				break;
			}
		}
	}

	public virtual void ShowControls()
	{
		currScreen = OptionScreens.MainControls;
		// The active tab sprite is drawn two depth steps above the others (33 vs 31 in game, 13 vs
		// 11 in the main menu) so it appears in front.
		controlsButton.GetComponent<UISprite>().depth = inGame ? 33 : 13;
		audioVisualButton.GetComponent<UISprite>().depth = inGame ? 31 : 11;
		if(hasOtherPage)
			otherButton.GetComponent<UISprite>().depth = inGame ? 31 : 11;
		
		controlsWidget.SetActive(true);
		audioVisualWidget.SetActive(false);
		if(otherWidget != null)
			otherWidget.SetActive(false);

		mainControlsWidget.SetActive(true);
		bindingWidget.SetActive(false);

		// Up from the bottom buttons lands on the last control of this page, and down from the tab
		// strip lands on its first control.
		resetButtonNav.onUp = invertXButton.gameObject;
		saveButtonNav.onUp = invertXButton.gameObject;
		if(backButton != null)	backButtonNav.onUp = invertXButton.gameObject;
		
		controlsButtonNav.onDown = editBindingsButton;
		audioVisualButtonNav.onDown = editBindingsButton;
		if(hasOtherPage)
			otherButtonNav.onDown = editBindingsButton;


		ShowSaveButtons();

		// The binding buttons are built only on the first visit to the controls tab.
		if(!bindingsPopulated)
		{
			PopulateBindingList();
		}
	}
	
	public virtual void ShowAV()
	{
		currScreen = OptionScreens.AudioVisual;
		controlsButton.GetComponent<UISprite>().depth = inGame ? 31 : 11;
		audioVisualButton.GetComponent<UISprite>().depth = inGame ? 33 : 13;
		if(hasOtherPage)
			otherButton.GetComponent<UISprite>().depth = inGame ? 31 : 11;

		controlsWidget.SetActive(false);
		audioVisualWidget.SetActive(true);
		if(otherWidget != null)
			otherWidget.SetActive(false);

		resetButtonNav.onUp = effectsSlider.gameObject;
		saveButtonNav.onUp = effectsSlider.gameObject;
		if(backButton != null)	backButtonNav.onUp = effectsSlider.gameObject;

		controlsButtonNav.onDown = resolutionButton;
		audioVisualButtonNav.onDown = resolutionButton;
		if(hasOtherPage)
			otherButtonNav.onDown = resolutionButton;

		ShowSaveButtons();
	}

	public virtual void ShowOther()
	{
		currScreen = OptionScreens.Other;
		controlsButton.GetComponent<UISprite>().depth = inGame ? 31 : 11;
		audioVisualButton.GetComponent<UISprite>().depth = inGame ? 31 : 11;
		if(hasOtherPage)
			otherButton.GetComponent<UISprite>().depth = inGame ? 33 : 13;

		controlsWidget.SetActive(false);
		audioVisualWidget.SetActive(false);
		otherWidget.SetActive(true);

		resetButtonNav.onUp = deleteDataButton.gameObject;
		saveButtonNav.onUp = deleteDataButton.gameObject;
		if(backButton != null)	backButtonNav.onUp = deleteDataButton.gameObject;

		controlsButtonNav.onDown = replayTutorialButton.gameObject;
		audioVisualButtonNav.onDown = replayTutorialButton.gameObject;
		if(hasOtherPage)
			otherButtonNav.onDown = langArrowRight;

		HideSaveButtons();
	}

	public virtual void PopulateBindingList()
	{
		// Set before the loop so a re-entrant call cannot add a second set of buttons.
		bindingsPopulated = true;
		for (int i = actStartInd; i < ControlManager.currActions.Actions.Count; i++)
		{
			PlayerAction act = ControlManager.currActions.Actions[i];
			bindingButtonList.Add(NGUITools.AddChild(bindingGrid.gameObject, bindingButton));

			// The GameObject name is the localized action name, while the child UILocalize keeps
			// the raw key so it relocalizes on language change.
			bindingButtonList[bindingButtonList.Count - 1].name = Localization.Get(act.Name);
			var bindLocal = ((UILocalize)bindingButtonList[bindingButtonList.Count - 1].transform.GetChild(0).GetComponent(typeof(UILocalize)));
			bindLocal.key = act.Name;
			// The label shows only the first binding's name, or stays empty when the action has no
			// binding.
			if(act.Bindings.Count > 0)
				((UILabel)bindingButtonList[bindingButtonList.Count - 1].transform.GetChild(1).GetChild(0).GetComponent(typeof(UILabel))).text = act.Bindings[0].Name;
			else
				((UILabel)bindingButtonList[bindingButtonList.Count - 1].transform.GetChild(1).GetChild(0).GetComponent(typeof(UILabel))).text = string.Empty;
			// NGUI resolves the handler by method name, so renaming BindingButtonClicked breaks
			// this without a compile error; the button itself is passed as the parameter.
			EventDelegate clickDelegate = new EventDelegate(this, "BindingButtonClicked");
			clickDelegate.parameters[0].value = bindingButtonList[bindingButtonList.Count - 1]; 
			EventDelegate.Set(((UIButton)bindingButtonList[bindingButtonList.Count - 1].GetComponent(typeof(UIButton))).onClick, clickDelegate);

			((BindingButton)bindingButtonList[bindingButtonList.Count - 1].GetComponent(typeof(BindingButton))).actionIndex = i;
			((BindingButton)bindingButtonList[bindingButtonList.Count - 1].GetComponent(typeof(BindingButton))).optionsScr = this;
			
			// Repositioning after each add keeps the grid laid out as it grows.
			bindingGrid.Reposition();

			// Remembers the first created button so EditBindingButtonClicked can focus it.
			if(i == actStartInd) startBindingButton = bindingButtonList[bindingButtonList.Count - 1];
		}
	}

	public virtual void BindingButtonClicked(GameObject bttn)
	{
		this.currBindButton = bttn;
		if (!currentlyListening)
		{
			// Disables the clicked button's collider and the surrounding buttons so nothing else
			// can be clicked while the action listens for input.
			Collider collider = bttn.GetComponent(typeof(Collider)) as Collider;

			currentlyListening = true;
			HideEditBindingButtons();
			collider.enabled = false;

			// Recovers the action from the button's list position plus actStartInd, mirroring how
			// PopulateBindingList added the buttons in order.
			PlayerAction act = ControlManager.currActions.Actions[bindingButtonList.IndexOf(bttn) + actStartInd];
			BindingButton bindingButtonScr = (BindingButton)bttn.GetComponent(typeof(BindingButton));

			// If the last input came from a device, only controller input is accepted; otherwise
			// only keys and mouse buttons are.
			if (ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource")
			{
				ControlManager.currActions.ListenOptions.IncludeControllers = true;
				ControlManager.currActions.ListenOptions.IncludeMouseButtons = false;
				ControlManager.currActions.ListenOptions.IncludeKeys = false;
				
				// In device mode the second binding is kept as oldBinding and the first as
				// tempBinding; the keyboard branch keeps the reverse, and bindingsSwapped records
				// which order was used.
				if (act.Bindings.Count > 1) oldBinding = act.Bindings[1];
				else oldBinding = null;
				
				tempBinding = act.Bindings.Count > 0 ? act.Bindings[0] : null;
				bindingButtonScr.bindingsSwapped = true;
			}
			else
			{
				ControlManager.currActions.ListenOptions.IncludeControllers = false;
				ControlManager.currActions.ListenOptions.IncludeMouseButtons = true;
				ControlManager.currActions.ListenOptions.IncludeKeys = true;
				
				oldBinding = act.Bindings.Count > 0 ? act.Bindings[0] : null;
				
				if (act.Bindings.Count > 1) tempBinding = act.Bindings[1];
				else tempBinding = null;
				bindingButtonScr.bindingsSwapped = false;

			}
			// Both bindings are captured above before ClearBindings removes them from the action.
			act.ClearBindings();
			act.ListenForBinding();
		}
		EnableSaveButtons();
	}

	public virtual void CancelBindingListening()
	{
		// Stops any action from actStartInd onward that is still waiting for input; actions before
		// it were never made to listen here.
		for (int i = actStartInd; i < ControlManager.currActions.Actions.Count; i++)
		{
			if (ControlManager.currActions.Actions[i].IsListeningForBinding)
				ControlManager.currActions.Actions[i].StopListeningForBinding();
		}
	}

	/// <summary>
	/// Restores everything HideEditBindingButtons turned off while a binding was being captured.
	/// </summary>
	public virtual void ShowEditBindingButtons()
	{
		backButton.gameObject.SetActive(true);
		resetButton.gameObject.SetActive(true);
		saveButton.gameObject.SetActive(true);
		controlsButtonCollider.enabled = true;
		audioVisualButtonCollider.enabled = true;
		if(hasOtherPage)
			otherButtonCollider.enabled = true;
	}

	public virtual void HideEditBindingButtons()
	{
		backButton.gameObject.SetActive(false);
		resetButton.gameObject.SetActive(false);
		saveButton.gameObject.SetActive(false);
		controlsButtonCollider.enabled = false;
		audioVisualButtonCollider.enabled = false;
		if(hasOtherPage)
			otherButtonCollider.enabled = false;
	}

	public virtual void EditBindingButtonClicked()
	{
		currScreen = OptionScreens.EditBindings;
		mainControlsWidget.SetActive(false);
		bindingWidget.SetActive(true);
		// Focus jumps to the first binding button, and the back button's click is replaced so it
		// leaves the sub-screen instead of the menu.
		UICamera.selectedObject = startBindingButton;
		UIEventListener.Get(backButton.gameObject).onClick = delegate { EditBindingsBackClicked(); };
	}
	
	public virtual void EditBindingsBackClicked()
	{
		// Puts back the back-button handler replaced by EditBindingButtonClicked, choosing the
		// pause-menu or main-menu target.
		if(inGame)
		{
			UIEventListener.Get(backButton.gameObject).onClick = delegate { LevelManager.roomManager.OptionsBackClicked(); };
		}
		else
		{
			UIEventListener.Get(backButton.gameObject).onClick = delegate { mainMenuScr.ShowHome(); };
		}
		// ShowControls sets currScreen back to MainControls, so later saves and resets act on the
		// main controls tab again.
		ShowControls();
		UICamera.selectedObject = controlsButton.gameObject;
	}
	
	public virtual void InvertYToggleClicked()
	{
		invertYBool = invertYButton.value;
		EnableSaveButtons();
	}

	public virtual void InvertXToggleClicked()
	{
		invertXBool = invertXButton.value;
		EnableSaveButtons();
	}

	public virtual void MouseSensitivityChanged()
	{
		// 0-3 range needed for our slider.
		sensitivity = 0.1f + 3.0f*sensitivitySlider.value;
		// sensLabel has to be rounded to 1 decimal place, but the attribute doesn't
		// have to be.
		sensitivityLabel.text = sensitivity.ToString("0.0");
		EnableSaveButtons();
	}

	public virtual void FOVChanged()
	{
		// 60-110 range is needed.
		FOV = Mathf.RoundToInt(60 + 50*fovSlider.value);
		
		fovLabel.text = FOV.ToString();
		EnableSaveButtons();
	}

	public virtual void FullscreenToggleClicked()
	{
		fllscrnBool = fullscreenToggle.value;
		// Fullscreen is applied immediately but only stored in PlayerPrefs when Save runs on this
		// tab.
		Screen.fullScreen = fllscrnBool;
		EnableSaveButtons();
	}
	
	public virtual void QualityChangedDecr()
	{
		// Steps back with wraparound: from index 0 it goes to the last quality name.
		qualityInd = qualityInd - 1 == -1 ? qualityNames.Count - 1 : qualityInd - 1;
		qualityName = qualityNames[qualityInd];
		newQualityLabel.text = Localization.Get(qualityName);
		// The level is looked up by name in QualitySettings.names rather than by qualityInd; the
		// second argument also applies expensive changes.
		QualitySettings.SetQualityLevel(System.Array.IndexOf(QualitySettings.names, qualityName), true);
		EnableSaveButtons();
	}

	public virtual void QualityChangedIncr()
	{
		qualityInd = qualityInd + 1 == qualityNames.Count ? 0 : qualityInd + 1;
		qualityName = qualityNames[qualityInd];
		newQualityLabel.text = Localization.Get(qualityName);
		QualitySettings.SetQualityLevel(System.Array.IndexOf(QualitySettings.names, qualityName), true);
		EnableSaveButtons();
	}

	public virtual void ResolutionChangedDecr()
	{
		// Cycles through Screen.resolutions by index, wrapping at both ends, and applies each
		// choice with the stored fullscreen flag.
		resolutionInd = resolutionInd - 1 == -1 ? Screen.resolutions.Length - 1 : resolutionInd - 1;
		resWidth = Screen.resolutions[resolutionInd].width;
		resHeight = Screen.resolutions[resolutionInd].height;
		newResolutionLabel.text = (resWidth + " x " + resHeight);
		Screen.SetResolution(resWidth, resHeight, fllscrnBool);
		EnableSaveButtons();
	}
	
	public virtual void ResolutionChangedIncr()
	{
		resolutionInd = resolutionInd + 1 == Screen.resolutions.Length ? 0 : resolutionInd + 1;
		resWidth = Screen.resolutions[resolutionInd].width;
		resHeight = Screen.resolutions[resolutionInd].height;
		newResolutionLabel.text = (resWidth + " x " + resHeight);
		Screen.SetResolution(resWidth, resHeight, fllscrnBool);
		EnableSaveButtons();
	}

	public virtual void MusicVolChanged()
	{
		// Sound is on a 0-10 scale, slider is 0-1
		musicVol = Mathf.RoundToInt(10 * musicSlider.value);

		EnableSaveButtons();
		// Every registered controller is updated live, before any save.
		for(int i = 0; i < audioControllers.Count; i++)
			 audioControllers[i].UpdateMusicVolume(musicSlider.value);
	}

	public virtual void EffectsVolChanged()
	{
		// Sound is on a 0-10 scale, slider is 0-1
		effectsVol = Mathf.RoundToInt(10 * effectsSlider.value);

		EnableSaveButtons();
		for(int i = 0; i < audioControllers.Count; i++)
			 audioControllers[i].UpdateEffectsVolume(effectsSlider.value);
	}

	public virtual void FlashyToggleClicked()
	{
		flashyBool = flashyToggle.value;
		EnableSaveButtons();
	}

	public virtual void LangLeftClicked()
	{
		// Steps down with wraparound to the last member, treating Languages as contiguous values
		// starting at 0.
		currLang = (int)currLang - 1 >= 0 ? (Languages)((int)currLang - 1) : (Languages)(System.Enum.GetValues(typeof(Languages)).Length - 1);
		SetLanguage();
		EnableSaveButtons();
	}

	public virtual void LangRightClicked()
	{
		// Steps up, wrapping past the last member back to value 0.
		currLang = (int)currLang + 1 <= System.Enum.GetValues(typeof(Languages)).Length - 1 ? (Languages)((int)currLang + 1) : (Languages)0;
		SetLanguage();
		EnableSaveButtons();
	}

	public virtual void SetLanguage()
	{
		Localization.language = currLang.ToString();
		// The language is stored right away under its own key, so Save on the Other tab has
		// nothing to write.
		PlayerPrefs.SetString("LastLanguage", Localization.language);
		switch (Localization.language)
		{
		case "English":
			// Swaps the label font's replacement so the chosen font is used for the label and
			// anything else sharing that bitmap font.
			langLabel.bitmapFont.replacement = englishFont;
			if(mainLogo) mainLogo.mainTexture = englishLogo;
			break;
		case "Japanese":
			langLabel.bitmapFont.replacement = japaneseFont;
			if(mainLogo) mainLogo.mainTexture = japaneseLogo;
			break;
		default:
			langLabel.bitmapFont.replacement = englishFont;
			if(mainLogo) mainLogo.mainTexture = englishLogo;
			break;
		}

		// Update reactive scripts outside.
		newQualityLabel.text = Localization.Get(qualityName);
		if(collectionScr) collectionScr.UpdateStatsLabel();
		if(creditsScr) StartCoroutine(creditsScr.RefreshLabels());
		if(copyrightLabel) copyrightLabel.ProcessText();
		if(saveLevelButtonLabel) saveLevelButtonLabel.text = LevelManager.roomManager.levelSaved ? Localization.Get("Saved") : Localization.Get("EndSaveLevel");
		if(timerLabel)
		{
			if(LevelManager.roomManager.isTutorial)
				timerLabel.text = Localization.Get("TutTitle");
			else if(LevelManager.isLitterbox)
				timerLabel.text = Localization.Get("LBMode");
			else
				LevelManager.roomManager.UpdateTimerLabel();
		}
		// Reset the language of the post-level UI
		if(LevelManager.roomManager)
		{
			// Reset the event in the pause menu specifically.
			LevelManager.roomManager.UpdateEventLabel();
			LevelManager.roomManager.SetScoreUI(LevelManager.currGameMode, false);
			LevelManager.roomManager.UpdateTransitionBoxIndicator();
		}
	}
	
	public virtual void ReplayTutorial()
	{
		// These LevelManager flags are set before the scene load so the Tutorial scene sees them.
		LevelManager.loadGameAfterTutorial = false;
		LevelManager.currGUIState = LevelManager.GUIStates.OPTIONS;
		Application.LoadLevel("Tutorial");
	}

	public virtual void ShowDeleteConfirm()
	{
		deleteDataConfirm.SetActive(true);
		// Moves focus into the confirm dialog; HideDeleteConfirm returns it to the delete button.
		UICamera.selectedObject = deleteDataConfirmStart;
	}

	public virtual void HideDeleteConfirm()
	{
		deleteDataConfirm.SetActive(false);
		UICamera.selectedObject = deleteDataButton.gameObject;
	}

	public virtual void DeleteConfirm()
	{
		// Erases stored data first, then closes the dialog and resets the collection and cat
		// selection shown in the menu.
		GameManager.DeleteData();
		HideDeleteConfirm();
		collectionScr.ClearCollection();
		StartCoroutine(catSelectScr.ResetCats());
	}

	public virtual void ShowSaveButtons()
	{
		// Shown on the controls and audio/visual tabs; the Other tab hides them because its
		// changes do not go through Save.
		saveButton.gameObject.SetActive(true);
		resetButton.gameObject.SetActive(true);
	}

	public virtual void HideSaveButtons()
	{
		saveButton.gameObject.SetActive(false);
		resetButton.gameObject.SetActive(false);
	}

	// Resets values to everyone's favorite defaults.
	// As well as update the labels and save the defaults.
	public virtual void ResetClicked()
	{
		// Only the shown tab is reset, and the Other tab resets nothing.
		switch(currScreen)
		{
		case OptionScreens.MainControls:
			invertYBool = false;
			invertXBool = false;
			invertYButton.value = invertYBool;
			invertXButton.value = invertXBool;
			sensitivity = 1.1f;
			FOV = 90;
			// 0.33333334 is the slider position for sensitivity 1.1, and (90 - 60) / 50 = 0.6 for
			// FOV 90.
			sensitivitySlider.value = 0.33333334f;
			fovSlider.value = (FOV - 60) / 50.0f;
			break;
		case OptionScreens.EditBindings:
			// The default controls are then saved through the EditBindings branch of Save, which
			// also returns to the controls tab.
			ControlManager.SetDefaultControls();
			break;
		case OptionScreens.AudioVisual:
			resWidth = Screen.currentResolution.width;
			resHeight = Screen.currentResolution.height;
			fllscrnBool = true;
			qualityName = "Purrfect";
			qualityInd = qualityNames.IndexOf(qualityName);

			newQualityLabel.text = qualityName;
			newResolutionLabel.text = (resWidth + " x " + resHeight);

			QualitySettings.SetQualityLevel(System.Array.IndexOf(QualitySettings.names, qualityName), true);
			Screen.SetResolution(resWidth, resHeight, fllscrnBool);
			musicSlider.value = 10;
			effectsSlider.value = 10;
			flashyBool = false;
			flashyToggle.value = flashyBool;
			break;
		case OptionScreens.Other:
			break;
		}
		// Resetting also saves, so the defaults are written to PlayerPrefs at once.
		SaveAndUpdate();
		DisableSaveButtons();
	}
	
	public virtual void SaveClicked()
	{
		// Writes the current tab's settings and greys out Save until another change.
		SaveAndUpdate();
	}

	public virtual void SaveAndUpdate()
	{
		Save();
		DisableSaveButtons();
	}

	public virtual void Save()
	{
		// Each tab writes only its own keys.
		switch(currScreen)
		{
		case OptionScreens.MainControls:
			PlayerPrefs.SetInt("InvertY", invertYBool ? 1 : 0);
			PlayerPrefs.SetInt("InvertX", invertXBool ? 1 : 0);
			PlayerPrefs.SetFloat("Sensitivity", sensitivity);
			PlayerPrefs.SetInt("FOV", FOV);
			
			// Lets the camera look script pick up the new prefs right away.
			if(cameraLook != null)	cameraLook.UpdateSettings();
			break;
		case OptionScreens.EditBindings:
			ControlManager.SaveBindings();
			// Saving bindings also leaves the sub-screen and restores the back button and focus.
			ShowControls();
			backButton.gameObject.SetActive(true);
			UICamera.selectedObject = controlsButton.gameObject;
			break;
		case OptionScreens.AudioVisual:
			PlayerPrefs.SetInt("MusicVolume", musicVol);
			PlayerPrefs.SetInt("EffectsVolume", effectsVol);
			PlayerPrefs.SetInt("FlashyEffects", flashyBool ? 1 : 0);
			PlayerPrefs.SetInt("Fullscreen", fllscrnBool ? 1 : 0);
			PlayerPrefs.SetInt("ResolutionWidth", resWidth);
			PlayerPrefs.SetInt("ResolutionHeight", resHeight);
			PlayerPrefs.SetString("QualityName", qualityName);
			break;
		case OptionScreens.Other:
			break;
		}
	}

	public virtual void GetOptionPrefs()
	{
		// Any nonzero stored value counts as true.
		invertYBool = (PlayerPrefs.GetInt("InvertY", 0) == 0) ? false : true;
		invertXBool = (PlayerPrefs.GetInt("InvertX", 0) == 0) ? false : true;
		sensitivity = PlayerPrefs.GetFloat("Sensitivity", 1.1f);
		FOV = PlayerPrefs.GetInt("FOV", 90);
		musicVol = PlayerPrefs.GetInt("MusicVolume", 10);
		effectsVol = PlayerPrefs.GetInt("EffectsVolume", 10);
		flashyBool = (PlayerPrefs.GetInt("FlashyEffects", 0) == 0) ? false : true;
		// Fullscreen defaults to on when nothing is stored.
		fllscrnBool = (PlayerPrefs.GetInt("Fullscreen", 1) == 0) ? false : true;
		resWidth = PlayerPrefs.GetInt("ResolutionWidth", Screen.currentResolution.width);
		resHeight = PlayerPrefs.GetInt("ResolutionHeight", Screen.currentResolution.height);
		
		// If we don't have a saved quality, just set it to the best (Purrrrfect)
		qualityName = PlayerPrefs.GetString("QualityName", "Purrfect");
		// A stored quality name not in qualityNames falls back to the default.
		if(!qualityNames.Contains(qualityName)) qualityName = "Purrfect";
		qualityInd = qualityNames.IndexOf(qualityName);
	}

	public virtual void UpdateLabels()
	{
		// Inverse of MouseSensitivityChanged: (sensitivity - 0.1) / 3, so 1.1 gives 0.3333.
		sensitivitySlider.value = 0.33333334f * sensitivity - 0.033333335f;
		// Inverse of FOVChanged: 90 gives 0.6.
		fovSlider.value = (FOV - 60.0f) / 50.0f;
		invertYButton.value = invertYBool;
		invertXButton.value = invertXBool;
		// Volumes are stored on a 0-10 scale, so 7 becomes slider 0.7.
		musicSlider.value = (musicVol * 1.0f)/10;
		effectsSlider.value = (effectsVol * 1.0f)/10;
		flashyToggle.value = flashyBool;
		if(fullscreenToggle != null)
			fullscreenToggle.value = fllscrnBool;
	}
	
	public virtual void EnableSaveButtons()
	{
		resetButton.isEnabled = true;
		saveButton.isEnabled = true;
	}

	public virtual void DisableSaveButtons()
	{
		// Reset is greyed out only when the checked values all equal their defaults; quality,
		// resolution and the flashy flag are not checked. Save is always disabled here.
		if(!invertYBool && !invertXBool && sensitivity == 1.1f && FOV == 90 && fllscrnBool && musicVol == 10 && effectsVol == 10)
			resetButton.isEnabled = false;
		saveButton.isEnabled = false;
	}
}
