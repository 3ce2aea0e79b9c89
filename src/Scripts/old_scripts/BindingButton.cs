using UnityEngine;
using InControl;

// A button of the edit bindings list: shows its action's binding and, when a rebinding ends,
// puts the kept binding back beside the new one
[System.Serializable]
public class BindingButton : MonoBehaviour
{
	[HideInInspector]
	public int actionIndex;
	[HideInInspector]
	public OptionsPanel optionsScr;
	[HideInInspector]
	public bool bindingsSwapped; // True when a controller binding is set: the kept keyboard binding goes first
	
	Collider thisCollider;
	UILabel bindingLabel;
	
	public virtual void Start()
	{
		thisCollider = (Collider)GetComponent(typeof(Collider));
		bindingLabel = (UILabel)transform.GetChild(1).GetChild(0).GetComponent(typeof(UILabel));
	}
	
	public virtual void Update()
	{
		PlayerAction act = ControlManager.currActions.Actions[actionIndex];
		
		// The options panel turns the collider off while this button listens
		if(!thisCollider.enabled && !act.IsListeningForBinding)
			FinishBinding(act);
		
		bindingLabel.text = act.Bindings.Count > 0 ? act.Bindings[0].Name : string.Empty;
	}
	
	public virtual void FinishBinding(PlayerAction act)
	{
		// No new binding (e.g. Escape): the replaced one comes back
		BindingSource newBinding = act.Bindings.Count > 0 ? act.Bindings[0] : optionsScr.oldBinding;
		act.ClearBindings();
		if(bindingsSwapped)
		{
			if(optionsScr.tempBinding != null) act.AddBinding(optionsScr.tempBinding);
			if(newBinding != null) act.AddBinding(newBinding);
		}
		else
		{
			if(newBinding != null) act.AddBinding(newBinding);
			if(optionsScr.tempBinding != null) act.AddBinding(optionsScr.tempBinding);
		}
		
		optionsScr.currentlyListening = false;
		optionsScr.ShowEditBindingButtons();
		thisCollider.enabled = true;
	}
}
