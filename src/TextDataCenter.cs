/*
 * Looks up text by key, returning an empty string when the dictionary is unset or the key is
 * absent.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextDataCenter : MonoBehaviour {
	private Dictionary<string, string> _textDict;
	
	private TextDataCenter _instance;
	public TextDataCenter Instance {
		get {
			return _instance;
		}
	}
	
	// Use this for initialization
	void Awake () {
		if (_instance == null)
		{
			_instance = this;
		}
	}
	
	public string GetText(string key)
	{
		// Both a null dictionary and a missing key return string.Empty, so callers cannot tell
		// them apart from an empty entry.
		if (_textDict != null && _textDict.ContainsKey(key))
		{
			return _textDict[key];
		}
		
		return string.Empty;
	}
}
