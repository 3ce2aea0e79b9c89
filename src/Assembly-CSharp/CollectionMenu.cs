/*
 * Drives a four-tab collection screen with statistics, achievements, objects and photos. Each Show
 * method raises its tab button, activates only its own widget and sets currScreen, which Update
 * reads every frame to send controller or mouse-wheel scrolling to the visible tab's scrollbar.
 * The achievement, object and thumbnail grids are built through mainMenuScr the first time their
 * tab opens while the matching populated flag is false. ClearCollection resets two of those flags
 * so those grids are rebuilt. Photo thumbnails report their GameObject name into chosenPhoto, and
 * UpdatePhotoPreview parses that name to pick a folder, a preview size and a caption.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class CollectionMenu : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Show gives this object the NGUI selection when nothing valid is selected, so a controller
    /// has a starting focus.
    /// </summary>
    [UnityEngine.HeaderAttribute("General")]
    public UnityEngine.GameObject startObject;

    /// <summary>
    /// These are the four tab buttons. The active tab's sprite gets depth 13 and the others get 11,
    /// so the active one draws above its neighbours.
    /// </summary>
    public UIButton statsButton;

    public UIButton achievementsButton;

    public UIButton objectsButton;

    public UIButton photosButton;

    /// <summary>
    /// These are the content roots of the four tabs, and each Show method leaves exactly one of
    /// them active.
    /// </summary>
    public UnityEngine.GameObject statsWidget;

    public UnityEngine.GameObject achievementsWidget;

    public UnityEngine.GameObject objectsWidget;

    public UnityEngine.GameObject photosWidget;

    /// <summary>
    /// mainMenuScr builds the achievement, object and thumbnail grids; this class only starts that
    /// work through the Populate...Start calls.
    /// </summary>
    public NewMainMenu mainMenuScr;

    [UnityEngine.HeaderAttribute("Statistics")]
    public UILabel statsLabel;

    [UnityEngine.HeaderAttribute("Achievements")]
    public UnityEngine.GameObject achievementEntry;

    public UIScrollView achievementScrollView;

    public UIScrollBar achievementScrollBar;

    public UIGrid achievementGrid;

    /// <summary>
    /// ShowAchievements checks this flag before asking mainMenuScr to fill the grid; nothing in
    /// this class sets it to true.
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool achievementsPopulated;

    /// <summary>
    /// ShowAchievements sets this to true when Steam is not initialized and passes it to the
    /// achievement grid builder; nothing in this class sets it back to false.
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool useLocalAchievements;

    [UnityEngine.HeaderAttribute("Objects")]
    public UIGrid typeGrid;

    public UnityEngine.GameObject typeWidget;

    public UIScrollView typeScrollView;

    public UnityEngine.GameObject objSprite;

    /// <summary>
    /// These are the paging arrows for the object panels, hidden at the first and the last panel.
    /// </summary>
    public UnityEngine.GameObject buttonLeft;

    public UnityEngine.GameObject buttonRight;

    [UnityEngine.HideInInspector]
    public bool objsPopulated;

    /// <summary>
    /// This is the index of the object panel in view, which the scroll methods keep between 0 and
    /// objHitDict.Count - 1. It also picks the typeGrid child whose scrollbar Update moves.
    /// </summary>
    private int currObjPanel;

    [UnityEngine.HeaderAttribute("Photos")]
    public FramePhotoList catPhotos;

    public FramePhotoList otherPhotos;

    public UISprite previewSprite;

    public UITexture previewTex;

    public UILabel previewLabel;

    public UILabel foundLabel;

    public UIScrollView thumbScrollView;

    public UIScrollBar thumbScrollBar;

    public UIGrid photoGrid;

    public UnityEngine.GameObject thumbButton;

    /// <summary>
    /// This holds the GameObject name of the hovered or selected thumbnail, and UpdatePhotoPreview
    /// parses it.
    /// </summary>
    public string chosenPhoto;

    public UnityEngine.Texture2D chosenTex;

    /// <summary>
    /// The preview shows this texture when chosenPhoto contains none of the six category codes.
    /// </summary>
    public UnityEngine.Texture2D lockTex;

    [UnityEngine.HideInInspector]
    public bool gridPopulated;

    private InControl.InputDevice currDevice;

    /// <summary>
    /// This is the visible tab: 0 for stats, 1 for objects, 2 for photos and 3 for achievements.
    /// The stats tab gets no scrolling in Update.
    /// </summary>
    private int currScreen;

    public virtual void Update()
    {
        currDevice = InControl.InputManager.ActiveDevice;
        if (currScreen == 1)
        {
            // A last input from an InControl device binding means a controller is in use;
            // otherwise the mouse wheel is checked instead.
            if (ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource")
            {
                // Bumpers and triggers page through the panels, and the left check wins if both
                // sides are pressed in the same frame.
                if (currDevice.LeftBumper.WasPressed || currDevice.LeftTrigger.WasPressed)
                {
                    ScrollObjsLeft();
                }
                else if (currDevice.RightBumper.WasPressed || currDevice.RightTrigger.WasPressed)
                {
                    ScrollObjsRight();
                }
                // Pushing the stick up (a positive value) lowers the scrollbar value, and full
                // deflection moves it 0.05 per frame. The scrollbar must be the fourth child
                // (index 3) of the current panel, so the panel layout has to keep it in that
                // place.
                if (currDevice.RightStickY.Value != 0)
                {
                    ((UIScrollBar)typeGrid.transform.GetChild(currObjPanel).GetChild(3).GetComponent(typeof(UIScrollBar)))
                        .value = ((UIScrollBar)typeGrid.transform.GetChild(currObjPanel).GetChild(3).GetComponent(typeof(UIScrollBar)))
                                    .value - currDevice.RightStickY.Value / 20f;
                }
            }
            else if (UnityEngine.Input.GetAxis("Mouse ScrollWheel") != 0)
            {
                ((UIScrollBar)typeGrid.transform.GetChild(currObjPanel).GetChild(3).GetComponent(typeof(UIScrollBar)))
                    .value = ((UIScrollBar)typeGrid.transform.GetChild(currObjPanel).GetChild(3).GetComponent(typeof(UIScrollBar)))
                                .value - UnityEngine.Input.GetAxis("Mouse ScrollWheel") / 6f;
            }
        }
        else if (currScreen == 2)
        {
            if (ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource")
            {
                if (currDevice.RightStickY.Value != 0)
                {
                    // The thumbnail list scrolls more finely than the object panels: full stick
                    // deflection changes the value by 1/80 = 0.0125 per frame.
                    this.thumbScrollBar.value =
                        this.thumbScrollBar.value -
                        currDevice.RightStickY.Value / 80f;
                }
            }
            else if (UnityEngine.Input.GetAxis("Mouse ScrollWheel") != 0)
            {
                // Wheel scrolling uses a different divisor on each tab: 6 for objects, 10 here and
                // 7.5 for achievements.
                this.thumbScrollBar.value =
                    this.thumbScrollBar.value -
                    UnityEngine.Input.GetAxis("Mouse ScrollWheel") / 10f;
            }
        }
        else if (currScreen == 3)
        {
            if (ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource")
            {
                if (currDevice.RightStickY.Value != 0)
                {
                    this.achievementScrollBar.value =
                        this.achievementScrollBar.value -
                        currDevice.RightStickY.Value / 60f;
                }
            }
            else if (UnityEngine.Input.GetAxis("Mouse ScrollWheel") != 0)
            {
                this.achievementScrollBar.value =
                    this.achievementScrollBar.value -
                    UnityEngine.Input.GetAxis("Mouse ScrollWheel") / 7.5f;
            }
        }
    }

    public virtual void Show()
    {
        // Focus is only reset when nothing is selected or the selection is inactive, so a valid
        // controller focus that already exists is kept.
        if (UICamera.selectedObject == null || !NGUITools.GetActive(UICamera.selectedObject))
        {
            UICamera.currentScheme = UICamera.ControlScheme.Controller;
            UICamera.selectedObject = this.startObject;
        }

        // Opening the menu always lands on the statistics tab.
        ShowStats();
    }

    public virtual void ShowStats()
    {
        currScreen = 0;
        this.statsButton.GetComponent<UISprite>().depth = 13;
        this.achievementsButton.GetComponent<UISprite>().depth = 11;
        this.objectsButton.GetComponent<UISprite>().depth = 11;
        this.photosButton.GetComponent<UISprite>().depth = 11;
        this.statsWidget.SetActive(true);
        this.achievementsWidget.SetActive(false);
        this.objectsWidget.SetActive(false);
        this.photosWidget.SetActive(false);
        UpdateStatsLabel();
    }

    public virtual void UpdateStatsLabel()
    {
        // Every stat is read by key from the save data, so each key must exist there. Counts use
        // the n0 format (culture group separators, no decimals), times go through GetTimeString,
        // and the last line shows photos found over GameManager.totalPhotos.
        this.statsLabel.text =
            Localization.Get("CollTOT") + ": " + GameManager.saveData.statInts["TotalObjectsHit"].ToString("n0") + "\n" +
            Localization.Get("CollHOS") + ": " + GameManager.saveData.statInts["HighestObjective"].ToString("n0") + "\n" +
            Localization.Get("CollHLS") + ": " + GameManager.saveData.statInts["HighestLitterbox"].ToString("n0") + "\n" +
            Localization.Get("CollTP") + ": " + GetTimeString(GameManager.saveData.statFloats["TotalPlaytime"]) + "\n" +
            Localization.Get("CollOP") + ": " + GetTimeString(GameManager.saveData.statFloats["ObjectivePlaytime"]) + "\n" +
            Localization.Get("CollLP") + ": " + GetTimeString(GameManager.saveData.statFloats["LitterboxPlaytime"]) + "\n" +
            Localization.Get("CollHW") + ": " + GameManager.saveData.statInts["LevelsCompleted"].ToString("n0") + "\n" +
            Localization.Get("CollNTM") + ": " + GameManager.saveData.statInts["TotalMeows"].ToString("n0") + "\n" +
            Localization.Get("CollTPW") + ": " + GameManager.saveData.statInts["CatToysPlayedWith"].ToString("n0") + "\n" +
            Localization.Get("CollMC") + ": " + GameManager.saveData.statInts["MiceCaught"].ToString("n0") + "\n" +
            Localization.Get("CollLPD") + ": " + GameManager.saveData.statInts["LaserPointersCaught"].ToString("n0") + "\n" +
            Localization.Get("CollPF") + ": " + GameManager.saveData.statInts["PhotosFound"].ToString("n0") + "/" +
            GameManager.totalPhotos.ToString("n0");
    }

    public virtual void ShowAchievements()
    {
        currScreen = 3;
        this.statsButton.GetComponent<UISprite>().depth = 11;
        this.achievementsButton.GetComponent<UISprite>().depth = 13;
        this.objectsButton.GetComponent<UISprite>().depth = 11;
        this.photosButton.GetComponent<UISprite>().depth = 11;
        this.statsWidget.SetActive(false);
        this.achievementsWidget.SetActive(true);
        this.objectsWidget.SetActive(false);
        this.photosWidget.SetActive(false);
        // Without Steam, achievement state comes from the save file: an achievement counts as
        // achieved only when the stat stored under its ID string equals 1.
        if (!SteamManager.Initialized)
        {
            int i = 0;
            SteamStatsManager.Achievement[] achievements = SteamStatsManager.AchievementList;
            for (int count = achievements.Length; i < count; i++)
            {
                achievements[i].achievementLocallyAchieved =
                    GameManager.saveData.statInts[achievements[i].achievementID.ToString()] == 1;
            }

            useLocalAchievements = true;
        }

        // The grid is requested only while the flag is false, and useLocalAchievements tells the
        // builder whether to use the local states just computed.
        if (!achievementsPopulated)
        {
            mainMenuScr.PopulateAchievementGridStart(useLocalAchievements);
        }
    }

    public virtual void ShowObjects()
    {
        currScreen = 1;
        this.statsButton.GetComponent<UISprite>().depth = 11;
        this.achievementsButton.GetComponent<UISprite>().depth = 11;
        this.objectsButton.GetComponent<UISprite>().depth = 13;
        this.photosButton.GetComponent<UISprite>().depth = 11;
        this.statsWidget.SetActive(false);
        this.achievementsWidget.SetActive(false);
        this.objectsWidget.SetActive(true);
        this.photosWidget.SetActive(false);
        // The object panels are built only while objsPopulated is false, and ClearCollection sets
        // it back to false.
        if (!objsPopulated)
        {
            mainMenuScr.PopulateTypeGridStart();
        }

        // Arrow visibility comes from the remembered panel. Because of the else-if, panel 0 hides
        // only the left arrow, even when it is also the last panel.
        if (currObjPanel == 0)
        {
            buttonLeft.SetActive(false);
        }
        else if (currObjPanel == GameManager.saveData.objHitDict.Count - 1)
        {
            buttonRight.SetActive(false);
        }
    }

    /// <summary>
    /// Moves one panel to the left by shifting the scroll view 745 units, the panel stride both
    /// scroll methods use. For example, with 3 panels at index 2, the right arrow is shown again,
    /// the view shifts and the index becomes 1.
    /// </summary>
    public virtual void ScrollObjsLeft()
    {
        if (currObjPanel > 0)
        {
            if (currObjPanel == GameManager.saveData.objHitDict.Count - 1)
            {
                buttonRight.SetActive(true);
            }

            typeScrollView.MoveRelative(new UnityEngine.Vector3(745f, 0f, 0f));
            currObjPanel--;
            // On reaching the first panel, focus moves to the right arrow before the left arrow is
            // hidden, so a controller never keeps focus on a hidden button.
            if (currObjPanel == 0)
            {
                UICamera.selectedObject = buttonRight;
                buttonLeft.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Mirrors ScrollObjsLeft: it shifts the view -745 units and increments the index, and it does
    /// nothing at the last panel.
    /// </summary>
    public virtual void ScrollObjsRight()
    {
        if (currObjPanel < GameManager.saveData.objHitDict.Count - 1)
        {
            if (currObjPanel == 0)
            {
                buttonLeft.SetActive(true);
            }

            typeScrollView.MoveRelative(new UnityEngine.Vector3(-745f, 0f, 0f));
            currObjPanel++;
            if (currObjPanel == GameManager.saveData.objHitDict.Count - 1)
            {
                UICamera.selectedObject = buttonLeft;
                buttonRight.SetActive(false);
            }
        }
    }

    public virtual void ShowPhotos()
    {
        currScreen = 2;
        this.statsButton.GetComponent<UISprite>().depth = 11;
        this.achievementsButton.GetComponent<UISprite>().depth = 11;
        this.objectsButton.GetComponent<UISprite>().depth = 11;
        this.photosButton.GetComponent<UISprite>().depth = 13;
        this.statsWidget.SetActive(false);
        this.achievementsWidget.SetActive(false);
        this.objectsWidget.SetActive(false);
        this.photosWidget.SetActive(true);
        // The counter uses the same found/total format as the stats tab, for example "12/40 "
        // followed by the localized suffix.
        this.foundLabel.text =
            GameManager.saveData.statInts["PhotosFound"].ToString("n0") + "/" +
            GameManager.totalPhotos.ToString("n0") + " " + Localization.Get("PhotoTotalFound");
        if (!gridPopulated)
        {
            mainMenuScr.PopulateThumbGridStart();
        }

        // The preview refreshes for whatever chosenPhoto still holds from an earlier visit.
        UpdatePhotoPreview();
    }

    public virtual void PhotoHovered()
    {
        // Thumbnail GameObject names carry the photo identifier, so the name alone decides what is
        // previewed.
        chosenPhoto = UICamera.hoveredObject.name;
        UpdatePhotoPreview();
    }

    public virtual void PhotoSelected()
    {
        chosenPhoto = UICamera.selectedObject.name;
        UpdatePhotoPreview();
    }

    public virtual void UpdatePhotoPreview()
    {
        string texPath = string.Empty;
        // Category codes are searched for anywhere in the name, in the order CL, CP, CS, OL, OP,
        // OS, and the first match wins. Landscape previews are 288x195, portrait 195x288 and
        // square 288x288.
        if (chosenPhoto.IndexOf("CL") != -1)
        {
            previewSprite.width = 288;
            previewSprite.height = 195;
            // Substring takes Length - 3 characters after the first underscore. That is the whole
            // remainder only when the name begins with a two-letter code and an underscore:
            // "CL_Tom" (length 6) gives Substring(3, 3) = "Tom" and loads Cats/Landscape/Tom.
            texPath = "Cats/Landscape/" + chosenPhoto.Substring(chosenPhoto.IndexOf("_") + 1, chosenPhoto.Length - 3);
            // Resources.Load returns null when no asset exists at the path, and the as cast gives
            // null for an asset that is not a texture, which leaves the preview without a texture.
            previewTex.mainTexture = UnityEngine.Resources.Load(texPath) as UnityEngine.Texture2D;
            previewLabel.text = chosenPhoto.Substring(chosenPhoto.IndexOf("CL_") + 3, chosenPhoto.Length - 3);
        }
        else if (chosenPhoto.IndexOf("CP") != -1)
        {
            previewSprite.width = 195;
            previewSprite.height = 288;
            texPath = "Cats/Portrait/" + chosenPhoto.Substring(chosenPhoto.IndexOf("_") + 1, chosenPhoto.Length - 3);
            previewTex.mainTexture = UnityEngine.Resources.Load(texPath) as UnityEngine.Texture2D;
            previewLabel.text = chosenPhoto.Substring(chosenPhoto.IndexOf("CP_") + 3, chosenPhoto.Length - 3);
        }
        else if (chosenPhoto.IndexOf("CS") != -1)
        {
            previewSprite.width = 288;
            previewSprite.height = 288;
            texPath = "Cats/Square/" + chosenPhoto.Substring(chosenPhoto.IndexOf("_") + 1, chosenPhoto.Length - 3);
            previewTex.mainTexture = UnityEngine.Resources.Load(texPath) as UnityEngine.Texture2D;
            previewLabel.text = chosenPhoto.Substring(chosenPhoto.IndexOf("CS_") + 3, chosenPhoto.Length - 3);
        }
        else if (chosenPhoto.IndexOf("OL") != -1)
        {
            previewSprite.width = 288;
            previewSprite.height = 195;
            texPath = "OtherPets/Landscape/" +
                   chosenPhoto.Substring(chosenPhoto.IndexOf("_") + 1, chosenPhoto.Length - 3);
            previewTex.mainTexture = UnityEngine.Resources.Load(texPath) as UnityEngine.Texture2D;
            previewLabel.text = chosenPhoto.Substring(chosenPhoto.IndexOf("OL_") + 3, chosenPhoto.Length - 3);
        }
        else if (chosenPhoto.IndexOf("OP") != -1)
        {
            previewSprite.width = 195;
            previewSprite.height = 288;
            texPath = "OtherPets/Portrait/" +
                   chosenPhoto.Substring(chosenPhoto.IndexOf("_") + 1, chosenPhoto.Length - 3);
            previewTex.mainTexture = UnityEngine.Resources.Load(texPath) as UnityEngine.Texture2D;
            previewLabel.text = chosenPhoto.Substring(chosenPhoto.IndexOf("OP_") + 3, chosenPhoto.Length - 3);
        }
        else if (chosenPhoto.IndexOf("OS") != -1)
        {
            previewSprite.width = 288;
            previewSprite.height = 288;
            texPath = "OtherPets/Square/" + chosenPhoto.Substring(chosenPhoto.IndexOf("_") + 1, chosenPhoto.Length - 3);
            previewTex.mainTexture = UnityEngine.Resources.Load(texPath) as UnityEngine.Texture2D;
            previewLabel.text = chosenPhoto.Substring(chosenPhoto.IndexOf("OS_") + 3, chosenPhoto.Length - 3);
        }
        else
        {
            // Any name without a category code shows the lock texture and a localized locked
            // caption.
            previewSprite.width = 288;
            previewSprite.height = 288;
            previewTex.mainTexture = lockTex;
            previewLabel.text = Localization.Get("Locked") + "!";
        }

        // Name formatting is applied in every branch, including to the locked caption.
        previewLabel.text = GameManager.FormatCatName(previewLabel.text);
    }

    /// <summary>
    /// Destroys every child of the object and thumbnail grids and clears their populated flags, so
    /// the next visit rebuilds them. The achievement grid and its flag are left as they are.
    /// </summary>
    public virtual void ClearCollection()
    {
        System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(typeGrid.transform);
        while (enumerator.MoveNext())
        {
            object obj = enumerator.Current;
            if (!(obj is UnityEngine.Transform))
            {
                obj = RuntimeServices.Coerce(obj, typeof(UnityEngine.Transform));
            }
            UnityEngine.Transform child = (UnityEngine.Transform)obj;
            // Object.Destroy takes effect at the end of the frame, so the children stay in the
            // hierarchy until then.
            UnityEngine.Object.Destroy(child.gameObject);
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator, child);
        }

        objsPopulated = false;
        System.Collections.IEnumerator enumerator2 = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(photoGrid.transform);
        while (enumerator2.MoveNext())
        {
            object obj = enumerator2.Current;
            if (!(obj is UnityEngine.Transform))
            {
                obj = RuntimeServices.Coerce(obj, typeof(UnityEngine.Transform));
            }
            UnityEngine.Transform child = (UnityEngine.Transform)obj;
            UnityEngine.Object.Destroy(child.gameObject);
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, child);
        }

        gridPopulated = false;
    }

    /// <summary>
    /// Converts seconds to hours:minutes:seconds, with each part truncated and padded to at least
    /// two digits. For example, 3725.9 gives 1, 2 and 5, which prints as "01:02:05"; hours past 99
    /// print all their digits.
    /// </summary>
    public virtual string GetTimeString(float t)
    {
        int hours   = (int)(t / 3600f);
        int minutes = (int)(t % 3600f / 60f);
        int seconds = (int)(t % 60f);
        return hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00");
    }
}
