/*
 * Fills a UILabel, a TextMesh or both on the same object with the localized text for TextID, after
 * applying this object's replacements. It runs once in Start, and SetText can be called again to
 * redraw the text.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizedText : MonoBehaviour {
	
	private UILabel _label;
	private TextMesh _textMesh;
	
	public string TextID;
	public List<ReplaceTextPair> replaceList;
	
	// Use this for initialization
	void Awake () {
		_label = gameObject.GetComponent<UILabel>();
		_textMesh = gameObject.GetComponent<TextMesh>();
	}
	
	// Use this for initialization
	void Start () {
		SetText();
	}
	
	public void SetText(){
		string generatedString = LocalizationManager.Instance.GetText(TextID);
		
		if(replaceList!=null){
			for(int i=0;i<replaceList.Count;i++){
				// A NewString starting with # is a key into the manager's variableReplaceDict,
				// with the # kept as part of the key; if that key is missing, the pair is skipped.
				if(!replaceList[i].NewString.StartsWith("#")){
					generatedString = generatedString.Replace(replaceList[i].OldString, replaceList[i].NewString);
				}
				else if(LocalizationManager.Instance.variableReplaceDict.ContainsKey(replaceList[i].NewString)){
					generatedString = generatedString.Replace(replaceList[i].OldString, LocalizationManager.Instance.variableReplaceDict[replaceList[i].NewString]);
				}
			}
		}
		
		if(_label != null){
			_label.text = generatedString;
		}
		
		if(_textMesh != null){
			_textMesh.text = generatedString;
		}
	}
}

[System.Serializable]
public class ReplaceTextPair {
    public string OldString = string.Empty;
    public string NewString = string.Empty;
}
