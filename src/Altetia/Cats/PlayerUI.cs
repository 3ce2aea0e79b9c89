/*
 * Holds inspector-assigned references to a player interface built with NGUI: cameras, the main
 * HUD, the timer, pause and options menus, pre-game and end-game screens, notifications, tutorial
 * input prompts and early-access buttons. The class has no methods, so it only stores these links,
 * and each one must be set in the scene before anything reads it. The Header attributes only group
 * the fields in the inspector and change nothing at runtime.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayerUI : MonoBehaviour
{
	/// <summary>
	/// NGUI's UICamera sends input events to the widgets it renders, which the plain Camera below
	/// does not do.
	/// </summary>
	public UICamera menuCamera;
	public Camera HUDCamera;
	public GameObject HUDPanel;
	
	//====MainHUD====//
	[Header("= MainHUD =")]
	public GameObject scorePanel;
	public UILabel scoreLabel;
	/// <summary>
	/// A TweenScale animates localScale between its from and to values when it is played.
	/// </summary>
	public TweenScale scoreLabelTween;
	public UISprite highValObjSpr;
	public UILabel highValObjPts;
	public UILabel comboLabel;
	/// <summary>
	/// The UIProgressBar value is a fill fraction from 0 to 1.
	/// </summary>
	public UIProgressBar progressBar;
	
	public UIWidget shopListWidget;
	/// <summary>
	/// A UIGrid lays out its child transforms, and children added later stay unplaced until
	/// Reposition is called.
	/// </summary>
	public UIGrid shopListGrid;
	public GameObject shopListItem;
	public GameObject shopTitle;
	public GameObject valObjWidget;
	public TweenScale valObjTween;
	
	public TweenScale secObjTween;
	public UIWidget secObjBG;
	public UISprite secObjSpr;
	public UILabel secObjLabel; 
	
	public UIGrid tickerGrid;
	
	public GameObject preGame;
	public UILabel preGameLabel;
	public UIGrid preGameGrid;
	public GameObject preGameValObj;
	public UISprite preGameHiValSpr;
	public UILabel preGameHiValPts;
	public GameObject preGameBonusObj;
	public UISprite preGameBonusSpr;
	public UILabel preGameBonusLabel;
	
	public GameObject roomComplete;
	public GameObject upgradePanel;
	public UILabel upgradeLabel;
	public GameObject eventPanel;
	public UILabel eventLabel;
	public UILabel eventTimerLabel;
	
	//====TimerUI=====//
	[Header("= TimerUI =")]
	public GameObject timerObj;
	public UILabel timerLabel;

	//====PauseMenu====//
	[Header("= PauseMenu =")]
	public GameObject pausePanel;
	public GameObject pauseButtons;
	public GameObject resumeButton;
	public GameObject optionsButton;
	public GameObject quitButton;
	
	/// <summary>
	/// Each stat bar's value is also a 0 to 1 fill fraction.
	/// </summary>
	public UIProgressBar statMoveBar;
	public UIProgressBar statJumpBar;
	public UIProgressBar statSwatBar;
	
	public UIGrid upgradeGrid;
	/// <summary>
	/// The scroll bar's value runs from 0 at one end to 1 at the other.
	/// </summary>
	public UIScrollBar upgradeScrollBar;
	public GameObject optionsPanelDesktop;
	public GameObject optionsPanelConsole;
	public GameObject optionsSaveButton;
	public GameObject optionsBackButton;
	public GameObject saveLevelButton;
	public GameObject saveLevelPreview;
	
	//====PreEndGame====//
	[Header("= PreEndGame =")]
	public GameObject preEndGame;
	public UILabel preEndGameLabel;
	
	//====EndGameScreen====//
	[Header("= EndGameScreen =")]
	public GameObject endGamePanel;
	public UILabel endGameLabel;
	public UILabel tallyLabel;
	
	public GameObject newTallyWidget;
	public UILabel newTallyScoreLabel;
	public UILabel newTallyLabel1;
	public UILabel newTallyLabel2;
	public UILabel newTallyTotalLabel;
	
	public GameObject endGameNextButton;
	public UILabel endGameNextButtonLabel;
	public GameObject endGameMenuButton;
	public UILabel endGameMenuButtonLabel;
	
	public UIGrid endGameGrid;
	public UIScrollView endGameScroll;
	public UIScrollBar endGameScrollBar;
	public UILabel endGameFavLabel;
	public UISprite endGameFavSpr;
	public UILabel endGameTypeLabel;
	public UILabel endGameTypeList;
	
	//====Notifications====//
	[Header("= Notifications =")]
	public GameObject notifyPanel;
	
	//====Tutorial====//
	[Header("= Tutorial =")]
	public GameObject tutorialPanel;
	public GameObject tutInputBG;
	public UIGrid tutGrid;
	public UISprite tutMoveUp;
	public UISprite tutMoveDown;
	public UISprite tutMoveLeft;
	public UISprite tutMoveRight;
	public UISprite tutLookUp;
	public UISprite tutLookDown;
	public UISprite tutLookLeft;
	public UISprite tutLookRight;
	public UISprite tutJump;
	public UISprite tutSwatLeft;
	public UISprite tutSwatRight;
	
	//====Early Access====//
	[Header("= Early Access =")]
	public GameObject bugButton;
	public GameObject feedbackButton;
}
