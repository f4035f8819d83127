/*
 * On-screen debug text. The first instance becomes the singleton and, at Start, finds its child
 * named Label. Set replaces that label's text, Append adds a line to it and also logs it, and
 * Clear empties it.
 */
using UnityEngine;

public class DebugLabel : MonoBehaviour
{
	private static DebugLabel _instance;
	public static DebugLabel Instance
	{
		get{return _instance;}
	}
	
	private UILabel _textLabel;
	
	void Awake()
	{
		if(_instance == null)
		{
			_instance = this;
		}
	}
	
	void Start()
	{
		BuildObjReference();
	}
	
	private void BuildObjReference()
	{
		_textLabel = this.transform.FindChild("Label").gameObject.GetComponent<UILabel>(); 
	}
	
	public void Set(string text)
	{
		_textLabel.text = text;
	}
	
	public void Append(string text)
	{
		Debug.Log(text);
		_textLabel.text += "\n" + text;
	}
	
	public void Clear()
	{
		_textLabel.text = string.Empty;
	}
}
