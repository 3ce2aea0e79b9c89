/*
 * Sets up the tutorial room's look and drives an on-screen diagram of the player's inputs. Start
 * assigns the ceiling and floor textures, picks a random wall texture and derives the ambient
 * light from it. Once the room manager reports it is initialized, Update switches the button icons
 * between keyboard/mouse and device bindings. It then recolors, highlights and scale-tweens each
 * action's sprite while the action is held and reverts it on release. The tween fields used there
 * are assigned only in CacheTweens, so that method has to run before any press or release is
 * handled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using InControl;

[Serializable]
public class Tutorial : MonoBehaviour
{
	[Header("= Level Textures =")]
	public Material ceilingMat;
	public Material floorMat;
	public Material wallMat;
	public Texture2D ceilingTex;
	public Texture2D floorTex;
	/// <summary>
	/// Must hold at least one texture, because Start indexes it with the int overload of
	/// Random.Range, whose upper bound is exclusive: with three textures the index is 0, 1 or 2,
	/// and an empty list throws.
	/// </summary>
	public List<Texture2D> wallTexs = new List<Texture2D>();
	[Header("= Transition Box =")]
	public Mesh boxMesh;
	public Mesh boxOutline;
	public Mesh boxOpenMesh;
	public Mesh boxOpenOutline;
	[Header("= Audio =")]
	public AudioClip backgroundMusic;
	[Header("= Input UI =")]
	public Color upColor = new Color(1, 1, 1, 1);
	/// <summary>
	/// Tint applied while an action is held; upColor restores the sprite when the action is
	/// released.
	/// </summary>
	public Color downColor = new Color(0.988f, 0.714f, 0.375f, 1);
	public UISprite moveUpSprite;
	public UISprite moveDownSprite;
	public UISprite moveLeftSprite;
	public UISprite moveRightSprite;
	public UISprite lookUpSprite;
	public UISprite lookDownSprite;
	public UISprite lookLeftSprite;
	public UISprite lookRightSprite;
	public UISprite jumpSprite;
	public UISprite swatLeftSprite;
	public UISprite swatRightSprite;
	// private variables
	private int currControls;
	/// <summary>
	/// Scale tweens on the matching sprites' game objects, played forward on press and in reverse
	/// on release.
	/// </summary>
	private TweenScale moveUpTween;
	private TweenScale moveDownTween;
	private TweenScale moveLeftTween;
	private TweenScale moveRightTween;
	private TweenScale lookUpTween;
	private TweenScale lookDownTween;
	private TweenScale lookLeftTween;
	private TweenScale lookRightTween;
	private TweenScale jumpTween;
	private TweenScale swatLeftTween;
	private TweenScale swatRightTween;

	public void Start()
	{
		// The level textures are written into shared materials, so every renderer using them picks
		// up the change.
		ceilingMat.mainTexture = ceilingTex;
		floorMat.mainTexture = floorTex;

		Texture2D r = wallTexs[UnityEngine.Random.Range(0, wallTexs.Count)];
		wallMat.mainTexture = r;
		// The ambient color keeps the hue of the wall texture's pixel at (0, 0) but forces
		// saturation to 60/255 (about 0.235) and brightness to 1, so a dark pure red pixel yields
		// a pale, fully bright red light; GetPixel needs the texture to be readable.
		HSBColor backHSV = new HSBColor(r.GetPixel(0, 0));
		backHSV.s = 60 / 255f;
		backHSV.b = 1;
		RenderSettings.ambientLight = HSBColor.ToColor(backHSV);
	}

	public void Update()
	{
		// Nothing in the diagram changes until the room manager has finished initializing.
		if (LevelManager.roomManager.initialized)
		{
			// Icon sets are switched only while time is running, but the press and release
			// handling below still runs when timeScale is zero. Device input selects binding index
			// 1 and keyboard or mouse input selects index 0.
			if (Time.timeScale != 0)
			{
				// check if current input is a device or keyboard/mouse
				if (ControlManager.currActions.LastInputType.ToString() == "DeviceBindingSource")
					UpdateInputSprites(1);
				else if (ControlManager.currActions.LastInputType.ToString() == "KeyBindingSource" || ControlManager.currActions.LastInputType.ToString() == "MouseBindingSource")
					UpdateInputSprites(0);
			}
			// update all inputs to reflect proper highlight/color

			// update movement inputs
			if (ControlManager.currActions.MoveForward.WasPressed)
			{
				// Press and release are edge events, so this block and its counterpart run once
				// per change: downColor, visible highlight and a forward tween on press, then
				// upColor, hidden highlight and a reverse tween on release.
				moveUpSprite.color = downColor;
				ToggleHighlight(moveUpSprite, true);
				moveUpTween.PlayForward();
			}
			else if(ControlManager.currActions.MoveForward.WasReleased)
			{
				moveUpSprite.color = upColor;
				ToggleHighlight(moveUpSprite, false);
				moveUpTween.PlayReverse();
			}
			// Backward, left and right movement repeat the forward pattern with their own sprites
			// and tweens.
			if (ControlManager.currActions.MoveBackward.WasPressed)
			{
				moveDownSprite.color = downColor;
				ToggleHighlight(moveDownSprite, true);
				moveDownTween.PlayForward();
			}
			else if (ControlManager.currActions.MoveBackward.WasReleased)
			{
				moveDownSprite.color = upColor;
				ToggleHighlight(moveDownSprite, false);
				moveDownTween.PlayReverse();
			}
			if (ControlManager.currActions.MoveLeft.WasPressed)
			{
				moveLeftSprite.color = downColor;
				ToggleHighlight(moveLeftSprite, true);
				moveLeftTween.PlayForward();
			}
			else if (ControlManager.currActions.MoveLeft.WasReleased)
			{
				moveLeftSprite.color = upColor;
				ToggleHighlight(moveLeftSprite, false);
				moveLeftTween.PlayReverse();
			}
			if (ControlManager.currActions.MoveRight.WasPressed)
			{
				moveRightSprite.color = downColor;
				ToggleHighlight(moveRightSprite, true);
				moveRightTween.PlayForward();
			}
			else if (ControlManager.currActions.MoveRight.WasReleased)
			{
				moveRightSprite.color = upColor;
				ToggleHighlight(moveRightSprite, false);
				moveRightTween.PlayReverse();
			}
			// update looking inputs
			if (ControlManager.currActions.LookUp.Value > 0.5f)
			{
				// Unlike movement, the look directions test the analog value, so while it stays
				// above 0.5 the color, highlight and PlayForward are reapplied every frame. For
				// example, a stick at 0.8 keeps LookUp highlighted, and it is cleared only on the
				// frame the action reports WasReleased.
				lookUpSprite.color = downColor;
				ToggleHighlight(lookUpSprite, true);
				lookUpTween.PlayForward();
			}
			else if (ControlManager.currActions.LookUp.WasReleased)
			{
				lookUpSprite.color = upColor;
				ToggleHighlight(lookUpSprite, false);
				lookUpTween.PlayReverse();
			}
			if (ControlManager.currActions.LookDown.Value > 0.5f)
			{
				lookDownSprite.color = downColor;
				ToggleHighlight(lookDownSprite, true);
				lookDownTween.PlayForward();
			}
			else if (ControlManager.currActions.LookDown.WasReleased)
			{
				lookDownSprite.color = upColor;
				ToggleHighlight(lookDownSprite, false);
				lookDownTween.PlayReverse();
			}
			if (ControlManager.currActions.LookLeft.Value > 0.5f)
			{
				lookLeftSprite.color = downColor;
				ToggleHighlight(lookLeftSprite, true);
				lookLeftTween.PlayForward();
			}
			else if (ControlManager.currActions.LookLeft.WasReleased)
			{
				lookLeftSprite.color = upColor;
				ToggleHighlight(lookLeftSprite, false);
				lookLeftTween.PlayReverse();
			}
			if (ControlManager.currActions.LookRight.Value > 0.5f)
			{
				lookRightSprite.color = downColor;
				ToggleHighlight(lookRightSprite, true);
				lookRightTween.PlayForward();
			}
			else if (ControlManager.currActions.LookRight.WasReleased)
			{
				lookRightSprite.color = upColor;
				ToggleHighlight(lookRightSprite, false);
				lookRightTween.PlayReverse();
			}
			// update jumping input
			if (ControlManager.currActions.Jump.WasPressed)
			{
				// Jump and both swat actions use the same press and release edges as movement.
				jumpSprite.color = downColor;
				ToggleHighlight(jumpSprite, true);
				jumpTween.PlayForward();
			}
			else if (ControlManager.currActions.Jump.WasReleased)
			{
				jumpSprite.color = upColor;
				ToggleHighlight(jumpSprite, false);
				jumpTween.PlayReverse();
			}
			// update swatting inputs
			if (ControlManager.currActions.SwatLeft.WasPressed)
			{
				swatLeftSprite.color = downColor;
				ToggleHighlight(swatLeftSprite, true);
				swatLeftTween.PlayForward();
			}
			else if (ControlManager.currActions.SwatLeft.WasReleased)
			{
				swatLeftSprite.color = upColor;
				ToggleHighlight(swatLeftSprite, false);
				swatLeftTween.PlayReverse();
			}
			if (ControlManager.currActions.SwatRight.WasPressed)
			{
				swatRightSprite.color = downColor;
				ToggleHighlight(swatRightSprite, true);
				swatRightTween.PlayForward();
			}
			else if (ControlManager.currActions.SwatRight.WasReleased)
			{
				swatRightSprite.color = upColor;
				ToggleHighlight(swatRightSprite, false);
				swatRightTween.PlayReverse();
			}
		}
	}

	/// <summary>
	/// Relies on each action's binding list holding the keyboard/mouse binding at index 0 and the
	/// device binding at index 1, matching the values Update passes in. Each icon name comes from
	/// ControlManager.GetSpriteName, given that binding's device name and binding name, so the
	/// diagram follows the current bindings.
	/// </summary>
	public void UpdateInputSprites(int type)
	{
		moveUpSprite.spriteName = ControlManager.GetSpriteName(ControlManager.currActions.MoveForward.Bindings[type].DeviceName, ControlManager.currActions.MoveForward.Bindings[type].Name);
		moveDownSprite.spriteName = ControlManager.GetSpriteName(ControlManager.currActions.MoveBackward.Bindings[type].DeviceName, ControlManager.currActions.MoveBackward.Bindings[type].Name);
		moveLeftSprite.spriteName = ControlManager.GetSpriteName(ControlManager.currActions.MoveLeft.Bindings[type].DeviceName, ControlManager.currActions.MoveLeft.Bindings[type].Name);
		moveRightSprite.spriteName = ControlManager.GetSpriteName(ControlManager.currActions.MoveRight.Bindings[type].DeviceName, ControlManager.currActions.MoveRight.Bindings[type].Name);
		lookUpSprite.spriteName = ControlManager.GetSpriteName(ControlManager.currActions.LookUp.Bindings[type].DeviceName, ControlManager.currActions.LookUp.Bindings[type].Name);
		lookDownSprite.spriteName = ControlManager.GetSpriteName(ControlManager.currActions.LookDown.Bindings[type].DeviceName, ControlManager.currActions.LookDown.Bindings[type].Name);
		lookLeftSprite.spriteName = ControlManager.GetSpriteName(ControlManager.currActions.LookLeft.Bindings[type].DeviceName, ControlManager.currActions.LookLeft.Bindings[type].Name);
		lookRightSprite.spriteName = ControlManager.GetSpriteName(ControlManager.currActions.LookRight.Bindings[type].DeviceName, ControlManager.currActions.LookRight.Bindings[type].Name);
		jumpSprite.spriteName = ControlManager.GetSpriteName(ControlManager.currActions.Jump.Bindings[type].DeviceName, ControlManager.currActions.Jump.Bindings[type].Name);
		swatLeftSprite.spriteName = ControlManager.GetSpriteName(ControlManager.currActions.SwatLeft.Bindings[type].DeviceName, ControlManager.currActions.SwatLeft.Bindings[type].Name);
		swatRightSprite.spriteName = ControlManager.GetSpriteName(ControlManager.currActions.SwatRight.Bindings[type].DeviceName, ControlManager.currActions.SwatRight.Bindings[type].Name);
	}

	/// <summary>
	/// The highlight is the sprite's first child object, so every input sprite needs at least one
	/// child, or GetChild(0) throws.
	/// </summary>
	public void ToggleHighlight(UISprite buttonSpr, bool toggle)
	{
		buttonSpr.transform.GetChild(0).gameObject.SetActive(toggle);
	}

	/// <summary>
	/// Each sprite must carry a TweenScale component; otherwise the field stays null and Update
	/// throws on the first press or release of that action.
	/// </summary>
	public void CacheTweens()
	{
		moveUpTween = moveUpSprite.gameObject.GetComponent(typeof(TweenScale)) as TweenScale;
		moveDownTween = moveDownSprite.gameObject.GetComponent(typeof(TweenScale)) as TweenScale;
		moveLeftTween = moveLeftSprite.gameObject.GetComponent(typeof(TweenScale)) as TweenScale;
		moveRightTween = moveRightSprite.gameObject.GetComponent(typeof(TweenScale)) as TweenScale;
		lookUpTween = lookUpSprite.gameObject.GetComponent(typeof(TweenScale)) as TweenScale;
		lookDownTween = lookDownSprite.gameObject.GetComponent(typeof(TweenScale)) as TweenScale;
		lookLeftTween = lookLeftSprite.gameObject.GetComponent(typeof(TweenScale)) as TweenScale;
		lookRightTween = lookRightSprite.gameObject.GetComponent(typeof(TweenScale)) as TweenScale;
		jumpTween = jumpSprite.gameObject.GetComponent(typeof(TweenScale)) as TweenScale;
		swatLeftTween = swatLeftSprite.gameObject.GetComponent(typeof(TweenScale)) as TweenScale;
		swatRightTween = swatRightSprite.gameObject.GetComponent(typeof(TweenScale)) as TweenScale;
	}
}
