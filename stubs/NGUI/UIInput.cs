// Stand-in for NGUI's UIInput: holds the typed value and shows it (or the default text) on its label.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public string defaultText = "";
	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			UpdateLabel();
		}
	}

	public void UpdateLabel()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? defaultText : mValue;
	}
}
