using UnityEngine;

/* Litterbox options panel: building and seed choice, saved levels
 * 
 */
[System.Serializable]
public class LitterboxOptions : MonoBehaviour
{
	public NewMainMenu menuScript; // Main menu script
	public GameObject startButton; // Starts the litterbox level
	public UISprite levelSprite; // Picture of the chosen building
	public UIInput seedInput; // Typed seed (empty: random seed)
	public UIGrid savedLevelGrid; // Grid holding the saved level buttons
	public GameObject savedLevelButton; // Saved level button prefab
	
	int levelInd; // Chosen building (index of BuildingType)
	UIKeyNavigation seedInputNav;
	
	public virtual void Awake()
	{
		seedInputNav = (UIKeyNavigation)seedInput.GetComponent(typeof(UIKeyNavigation));
	}
	
	public virtual void OnEnable()
	{
		levelSprite.spriteName = "LB_" + levelInd;
		PopulateSavedLevels();
	}
	
	public virtual void PopulateSavedLevels()
	{
		for(int i = savedLevelGrid.transform.childCount - 1; i >= 0; i--)
			DestroyImmediate(savedLevelGrid.transform.GetChild(i).gameObject);
		
		for(int i = 0; i < GameManager.savedLevels.savedLevels.Count; i++)
		{
			int ind = i;
			SavedLevels.LevelData level = GameManager.savedLevels.savedLevels[i];
			GameObject tempButton = NGUITools.AddChild(savedLevelGrid.gameObject, savedLevelButton);
			tempButton.name = "SL_" + i;
			SavedLevelButton slb = (SavedLevelButton)tempButton.GetComponent(typeof(SavedLevelButton));
			slb.SetButtonValues(level.levelType, level.levelSeed);
			slb.litterboxOptions = this;
			UIEventListener.Get(tempButton).onClick = delegate { SavedLevelClicked(ind); };
			UIEventListener.Get(slb.deleteButton).onClick = delegate { DeleteSavedLevel(ind); };
		}
		savedLevelGrid.Reposition();
	}
	
	// Building choice
	public virtual void LevelLeftClicked()
	{
		levelInd = levelInd - 1 < 0 ? System.Enum.GetValues(typeof(BuildingType)).Length - 1 : levelInd - 1;
		levelSprite.spriteName = "LB_" + levelInd;
	}
	
	public virtual void LevelRightClicked()
	{
		levelInd = levelInd + 1 == System.Enum.GetValues(typeof(BuildingType)).Length ? 0 : levelInd + 1;
		levelSprite.spriteName = "LB_" + levelInd;
	}
	
	public virtual void StartClicked()
	{
		LevelManager.forceLevel = levelInd;
		LevelManager.setSeed = int.TryParse(seedInput.value, out LevelManager.litterboxSeed);
		LevelManager.loadedSavedLevel = false;
		menuScript.StartGame();
	}
	
	// Saved levels
	public virtual void SavedLevelClicked(int ind)
	{
		SavedLevels.LevelData level = GameManager.savedLevels.savedLevels[ind];
		LevelManager.forceLevel = level.levelType;
		LevelManager.litterboxSeed = level.levelSeed;
		LevelManager.setSeed = true;
		LevelManager.loadedSavedLevel = true;
		menuScript.StartGame();
	}
	
	public virtual void DeleteSavedLevel(int ind)
	{
		GameManager.savedLevels.RemoveLevel(ind);
		GameManager.SaveLevels();
		PopulateSavedLevels();
		UICamera.selectedObject = startButton;
	}
	
	// Points the seed input's key navigation (0 up, 1 down, 2 left, 3 right) at the last selected saved level
	public virtual void SetSeedInputNav(GameObject bttn, int dir)
	{
		switch(dir)
		{
		case 0: seedInputNav.onUp = bttn; break;
		case 1: seedInputNav.onDown = bttn; break;
		case 2: seedInputNav.onLeft = bttn; break;
		case 3: seedInputNav.onRight = bttn; break;
		}
	}
}
