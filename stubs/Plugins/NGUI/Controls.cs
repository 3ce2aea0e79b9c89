// Replacement for the NGUI plug-in: controls (UIButton, UIToggle, UIProgressBar, UISlider, UIScrollBar, UIInput, UIKeyNavigation).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// A disabled button turns its collider off, so it takes no clicks.
	public bool isEnabled
	{
		get
		{
			Collider c = GetComponent<Collider>();
			return enabled && (!c || c.enabled);
		}
		set
		{
			Collider c = GetComponent<Collider>();
			if (c) c.enabled = value;
			else enabled = value;
		}
	}

	void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			if (gameObject.activeInHierarchy) EventDelegate.Execute(onChange);
		}
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}
}

public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue;

	// Clamped to 0..1; a change runs onChange while active (a drag of the thumb is a set of this value).
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			if (gameObject.activeInHierarchy) EventDelegate.Execute(onChange);
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}

// Host: typing into the field is a set of value.
public class UIInput : MonoBehaviour
{
	public string value = "";
}

public class UIKeyNavigation : MonoBehaviour
{
	public GameObject onUp;
	public GameObject onDown;
	public GameObject onLeft;
	public GameObject onRight;
}
