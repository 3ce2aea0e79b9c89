/// <summary>
/// Builds, stores and persists the game's one live set of InControl player actions, `currActions`,
/// with default keyboard/mouse and gamepad bindings. `SetDefaultControls` must run before
/// `LoadBindings`, because `LoadBindings` calls `Load` on `currActions` without a null check.
/// `SetDefaultControls` also installs rebinding callbacks: `IgnoreBinding` turns Escape into a
/// cancel, and `BindingAdded` tells the options panel that listening has ended. Saved bindings
/// travel as one string under the PlayerPrefs key "ControlBindings". `GetSpriteName` maps a device
/// and binding name to a sprite name, and `PrintBindings` logs every action with its bindings.
/// </summary>
public static class ControlManager{
	
	
	[System.NonSerializedAttribute()]private static ControlSet mouseKeyControls;
	
	
	[System.NonSerializedAttribute()]private static ControlSet controllerControls;
	
	
	/// <summary>
	/// The live action set. `SetDefaultControls` replaces the whole object, so any reference taken
	/// earlier keeps pointing at the old set.
	/// </summary>
	[System.NonSerializedAttribute()]public static ControlSet currActions;
	
	
	/// <summary>
	/// Holds the last serialized binding string that was either read from or written to
	/// PlayerPrefs.
	/// </summary>
	[System.NonSerializedAttribute()]public static string controlSave;
	
	
	/// <summary>
	/// Must be assigned before a rebind finishes, because `BindingAdded` dereferences it.
	/// </summary>
	[System.NonSerializedAttribute()]public static OptionsPanel optionsScript;
	
	/**Sets up bindings for default key scheme*/
	public static  void  SetDefaultControls (){
		// A new set discards any loaded bindings, so call `LoadBindings` after this to restore the
		// player's saved choices.
		currActions = new ControlSet();
		
		currActions.UICancel.AddDefaultBinding(InControl.Key.Escape );
		currActions.UICancel.AddDefaultBinding(InControl.InputControlType.Action2 );
		currActions.UIStart.AddDefaultBinding(InControl.Key.Return );
		currActions.UIStart.AddDefaultBinding(InControl.InputControlType.Select );
		
		// Escape and Select are shared with `UICancel` and `UIStart`, so one press can fire both a
		// UI action and `Pawse`.
		currActions.Pawse.AddDefaultBinding(InControl.Key.Escape );
		currActions.Pawse.AddDefaultBinding(InControl.InputControlType.Select );
		currActions.UIUp.AddDefaultBinding(InControl.InputControlType.DPadUp );
		currActions.UIDown.AddDefaultBinding(InControl.InputControlType.DPadDown );
		currActions.UILeft.AddDefaultBinding(InControl.InputControlType.DPadLeft );
		currActions.UIRight.AddDefaultBinding(InControl.InputControlType.DPadRight );
		
		currActions.LookLeft.AddDefaultBinding(InControl.Mouse.NegativeX );
		currActions.LookLeft.AddDefaultBinding(InControl.InputControlType.RightStickLeft );
		currActions.LookRight.AddDefaultBinding(InControl.Mouse.PositiveX );
		currActions.LookRight.AddDefaultBinding(InControl.InputControlType.RightStickRight );
		currActions.LookUp.AddDefaultBinding(InControl.Mouse.PositiveY );
		currActions.LookUp.AddDefaultBinding(InControl.InputControlType.RightStickUp );
		currActions.LookDown.AddDefaultBinding(InControl.Mouse.NegativeY );
		currActions.LookDown.AddDefaultBinding(InControl.InputControlType.RightStickDown );
		
		currActions.MoveLeft.AddDefaultBinding(InControl.Key.A );
		currActions.MoveLeft.AddDefaultBinding(InControl.InputControlType.LeftStickLeft );
		currActions.MoveRight.AddDefaultBinding(InControl.Key.D );
		currActions.MoveRight.AddDefaultBinding(InControl.InputControlType.LeftStickRight );
		currActions.MoveForward.AddDefaultBinding(InControl.Key.W );
		currActions.MoveForward.AddDefaultBinding(InControl.InputControlType.LeftStickUp );
		currActions.MoveBackward.AddDefaultBinding(InControl.Key.S );
		currActions.MoveBackward.AddDefaultBinding(InControl.InputControlType.LeftStickDown );
		
		
		currActions.Jump.AddDefaultBinding(InControl.Key.Space );
		currActions.Jump.AddDefaultBinding(InControl.InputControlType.Action1 );
		currActions.Crouch.AddDefaultBinding(InControl.Key.C );
		currActions.Crouch.AddDefaultBinding(InControl.InputControlType.Action2 );
		
		currActions.Meow.AddDefaultBinding(InControl.Key.F );
		currActions.Meow.AddDefaultBinding(InControl.InputControlType.Action3 );
		
		currActions.SwatLeft.AddDefaultBinding(InControl.Mouse.LeftButton );
		currActions.SwatLeft.AddDefaultBinding(InControl.InputControlType.LeftTrigger );
		currActions.SwatRight.AddDefaultBinding(InControl.Mouse.RightButton );
		currActions.SwatRight.AddDefaultBinding(InControl.InputControlType.RightTrigger );
		// `SwatForward` has only a mouse binding; controller forward swats go through
		// `SwatForwardL` and `SwatForwardR`.
		currActions.SwatForward.AddDefaultBinding(InControl.Mouse.MiddleButton );
		currActions.SwatForwardL.AddDefaultBinding(InControl.Key.Q );
		currActions.SwatForwardL.AddDefaultBinding(InControl.InputControlType.LeftBumper );
		
		currActions.SwatForwardR.AddDefaultBinding(InControl.Key.E );
		currActions.SwatForwardR.AddDefaultBinding(InControl.InputControlType.RightBumper );
		
		
		
		// Caps rebinding at two bindings per action, matching the one key/mouse plus one
		// controller pattern of the defaults.
		currActions.ListenOptions.MaxAllowedBindings = 2;
		// These callbacks only affect bindings found through listening, not the defaults added
		// above.
		currActions.ListenOptions.OnBindingFound = IgnoreBinding;
        currActions.ListenOptions.OnBindingAdded = BindingAdded;
	}
	
	//This is an incredibly hacky way to keep the Escape key from rebinding a control
	//with the OnBindingFound event
	public static  bool IgnoreBinding (InControl.PlayerAction action, InControl.BindingSource binding){
		// Returning true accepts the found binding; false rejects it.
		bool result = true;
		if(binding == new InControl.KeyBindingSource(InControl.Key.Escape))
        {
            // Stopping the listen makes Escape act as a cancel instead of becoming the new
            // binding.
            action.StopListeningForBinding();
            result = false;
        }
		return result;
	}
	
	public static  void BindingAdded (InControl.PlayerAction action, InControl.BindingSource binding){
		// Runs once a binding has been accepted, returning the options panel from its listening
		// state to its edit buttons.
		optionsScript.currentlyListening = false;
		optionsScript.ShowEditBindingButtons();
	}
	
	/**Populate the scene's control set from PlayerPrefs*/
	public static  void LoadBindings (){
		// With no saved entry, `currActions` keeps whatever bindings it already has.
		if(UnityEngine.PlayerPrefs.HasKey("ControlBindings"))
		{
			controlSave = UnityEngine.PlayerPrefs.GetString("ControlBindings");
			
			currActions.Load(controlSave);
		}
	}
	
	/**Save all the current bindings to PlayerPrefs, so they'll persist between scene changes*/
	public static  void SaveBindings (){
		// Skips saving entirely if `SetDefaultControls` has never run.
		if(currActions != null)
		{
			controlSave = currActions.Save();
			UnityEngine.PlayerPrefs.SetString("ControlBindings", controlSave);
		}
	}
	
	public static  string GetSpriteName (string deviceName, string bindName){
		string result = string.Empty;
		switch(deviceName)
		{
			case "Mouse": case "Keyboard": 
				// Strips one leading space, for example " Space" becomes "Space", giving
				// "Keyboard_White_Space"; only a single space is removed.
				if(bindName.IndexOf(" ") == 0) bindName = bindName.Substring(1, bindName.Length-1);
				result = "Keyboard_White_" + bindName;
				break;
			case "XBox 360 Controller": result = "360_" + bindName; break;
			case "XBox One Controller": result = "XboxOne_" + bindName; break;
			case "PlayStation 3 Controller": result = "PS3_" + bindName; break;
			case "PlayStation 4 Controller": result = "PS4_" + bindName; break;
			case "OUYA Game Controller": result = "Ouya_" + bindName; break;
			case "Razer Serval": result = "RazerServal_" + bindName; break;
			// Unrecognised devices fall back to the Xbox 360 sprite set.
			default: result = "360_" + bindName; break;
		}
		return result;
    }
	public static  void PrintBindings (){
		string s = string.Empty;
		
		for(int i = 0; i < currActions.Actions.Count; i++)
		{
			// Builds lines such as "Jump\n| Space | A | \n", with one block per action, in the
			// set's action order.
			s += currActions.Actions[i].Name + "\n| ";
			
			foreach(InControl.BindingSource binding in currActions.Actions[i].Bindings)
			{
				s += binding.Name + " | ";
			}
			s += "\n";
		}
		UnityEngine.Debug.Log(s);
	}
}
