/*
 * Holds every localized string by language and id and resolves ids for the current locale. Awake
 * builds one dictionary per language from the serialized rows, then picks the locale from the
 * Android default Locale. GetText looks up the id for that locale and expands newline markers and
 * placeholders.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager : MonoBehaviour {
	
	public Dictionary<ELanguageSelect, Dictionary<string, string>> _allTextDict;
	private static LocalizationManager _instance = null;
	public ELanguageSelect locale;
	public Dictionary<string, string> variableReplaceDict = new Dictionary<string, string>();
	
	
	public static LocalizationManager Instance
	{
		get{
			return _instance;
		}
	}
	
	/// <summary>
	/// Serialized rows that BuildDataDict reads in Awake; rows set later through SetText take
	/// effect only after another BuildDataDict call.
	/// </summary>
	public List<LocalizationRow> rawDatarow;
	
	public enum ELanguageSelect{
		English = 0,
		Chinese_Trad = 1,
		Chinese_Simp = 2,
		MAX = 3,
	}
	
	// Use this for initialization
	void Awake () {
		if(_instance == null){
			_instance = this;
		}
		
		BuildDataDict();
		
		using (AndroidJavaClass ajc = new AndroidJavaClass("java.util.Locale"))
        {
        	using (var defaultLocale = ajc.CallStatic<AndroidJavaObject>("getDefault")){
	            string systemLanguage = defaultLocale.Call<string>("getDisplayLanguage");
	
	            Debug.Log("systemLanguage: " + systemLanguage + "; locale? " + defaultLocale.Call<string>("toString"));
	
	            string locale = defaultLocale.Call<string>("toString");
	            // Only the exact strings zh_TW and zh_CN select Chinese; any other locale,
	            // including other Chinese regions, falls back to English.
	            switch(locale){
	                    case "zh_TW":
	                        this.locale = ELanguageSelect.Chinese_Trad;
	                        break;
	                    case "zh_CN":
	                        this.locale = ELanguageSelect.Chinese_Simp;
	                        break;
	                default:
	                       this.locale = ELanguageSelect.English;
	                        break;
	            }
        	}
        }
	}
	
	void Start() {
		Debug.Log("Locale: " + locale);
	}
	
	[ExecuteInEditMode]
	public void SetText(List<LocalizationRow> inputStringList){
		rawDatarow = inputStringList;
	}
	
    public void BuildDataDict() {
		_allTextDict = new Dictionary<ELanguageSelect, Dictionary<string, string>>();
		
		_allTextDict[ELanguageSelect.English] = new Dictionary<string, string>();
		_allTextDict[ELanguageSelect.Chinese_Trad] = new Dictionary<string, string>();
		_allTextDict[ELanguageSelect.Chinese_Simp] = new Dictionary<string, string>();
		
		
		// A repeated ID keeps the text of its last row.
		for(int i=0;i<rawDatarow.Count;i++){
			_allTextDict[ELanguageSelect.English][rawDatarow[i].ID] = rawDatarow[i].English;
			_allTextDict[ELanguageSelect.Chinese_Trad][rawDatarow[i].ID] = rawDatarow[i].Chinese_Trad;		
			_allTextDict[ELanguageSelect.Chinese_Simp][rawDatarow[i].ID] = rawDatarow[i].Chinese_Simp;
		}
    }
	
	/// <summary>
	/// Returns an empty string for an unknown id, so a label shows nothing instead of throwing.
	/// </summary>
	public string GetText(string id){
		if(!_allTextDict.ContainsKey(locale)){
			return string.Empty;
		}
		
		if(!_allTextDict[locale].ContainsKey(id)){
			return string.Empty;
		}
		
		string newLine = string.Empty + '\n';
		// A literal backslash-n and /n both become real line breaks, %T becomes the saved player
		// name, and (url) becomes a fixed share link.
		return _allTextDict[locale][id].Replace("\n", newLine).Replace("\\n", newLine).Replace("/n", newLine)
						.Replace("%T", GameDataCenter.Instance.BribelixData.bribelixDynamic.data.Name).Replace("(url)", "http://link.example/share");
	}
}
