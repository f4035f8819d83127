/*
 * Persists game progress as one JSON object in Save.txt under Application.persistentDataPath and
 * restores it. Save gathers collection IDs, the body list, bribelix dynamic data, tutorial
 * progress and audio and rate settings into a Hashtable under fixed keys. It adds a timestamp and
 * Time.realtimeSinceStartup before writing. Load reads the file, and DelayedLoad parses it 0.5 s
 * later and pushes each section back into the other controllers, using the wall-clock seconds
 * since the save to age body and rental data. PreloadSavedData reads the same file without
 * applying anything.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using Newtonsoft.Json;

public class SaveDataCenter : MonoBehaviour {
	/// <summary>
	/// Keeps its leading slash because it is appended directly to persistentDataPath.
	/// </summary>
	public static string SAVE_FILENAME = "/Save.txt";
	
	
	private static SaveDataCenter _instance;
	
	public delegate void OnLoadComplete();
	public delegate void OnPreLoadComplete();
	
	public OnLoadComplete onLoadComplete;
	public OnPreLoadComplete onPreloadComplete;
	
	public GameObject loadingObj;
	
	public bool isAutoLoading = true;
	
	private const float LOAD_DELAY = 0.5f;
	
	public bool isTestingSave = false;
	public bool isTestingLoad = false;
	
	/// <summary>
	/// While true, CheckAndSave returns at once; UnlockSave clears it.
	/// </summary>
	public bool _isSaveLocked = false;
	
	
	/// <summary>
	/// Shared by saving and loading: Save overwrites its keys, while Load and LoadWithoutStart
	/// clear or replace it first.
	/// </summary>
	private Hashtable _saveDataTable = new Hashtable();
	
	private string _saveFileContent = string.Empty;
	
	/// <summary>
	/// Seconds between the saved TimeStamp and the moment DelayedLoad runs, e.g. saved 10:00:00 and
	/// loaded 10:05:30 gives 330.
	/// </summary>
	private float _timeDifferenceToSave;
	public static SaveDataCenter Instance {
		get {
			return _instance;
		}
	}
	
	void Awake () {
		if (_instance == null) {
			_instance = this;
		}
	}
	
	// Use this for initialization
	void Start () {
		if (isAutoLoading) {
			Load();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Inspector toggles reset themselves before acting, so each tick triggers one save or
		// load.
		if (isTestingSave) {
			isTestingSave = false;
			Save();
		}
		if (isTestingLoad) {
			isTestingLoad = false;
			Load();
		}
	}
	
	void OnApplicationQuit()
	{
		// Quit and pause both go through the same guards, so an automatic save never runs mid-load
		// or before the game is running.
		CheckAndSave();
	}
	
	void OnApplicationPause()
	{
		CheckAndSave();
	}
	
	public void CheckAndSave()
	{
		if (_isSaveLocked)
			return;
		
		// Saving before the body is initialized or the spawner is running, or while a load waits for
		// DelayedLoad, would write an empty or partial body list over real progress.
		if (BodyController.Instance == null || !BodyController.Instance.isInitialized || FeedSpawnController.Instance == null || !FeedSpawnController.Instance.isRunning || IsInvoking("DelayedLoad"))
			return;
				
		Save();
		
		// Schedules UnlockSave five seconds after each save that passes the guards.
		Invoke("UnlockSave",5.0f);
	}
	
	public void UnlockSave()
	{
		_isSaveLocked = false;
	}
	
	/// <summary>
	/// The sections are collected in a fixed order, and the file is written only if every collector
	/// returns true; the collectors here all return true.
	/// </summary>
	public bool Save()
	{
		if (!SaveCollection()) {	
			Debug.LogError("Save colleciton data failed");
			return false;
		}
		
		if (!SaveBody()) {
			Debug.LogError("Save body data failed");
			return false;
		}
		
		
		if (!SaveBribelixDynamic()) {
			Debug.LogError("Save bribelix dynamic data failed");
			return false;
		}
		
		if (!SaveTutorialProgress()) {
			return false;
		}
		
		if (!SaveSettings())
		{
			return false;
		}
		
		SaveFile();
		
		return true;
	}
	
	private bool SaveCollection()
	{
		string[] saveIDs = new string[CollectionController.Instance.BodydataCollection.Count];
		// Copies the dictionary keys into an array sized to Count, so only IDs, not body data, are
		// saved.
		CollectionController.Instance.BodydataCollection.Keys.CopyTo(saveIDs,0);
		
		System.Collections.Generic.List<string> saveIDList = new System.Collections.Generic.List<string>(saveIDs);
		
		_saveDataTable["Collection"] = saveIDList;
		
		return true;
	}
	
	private bool SaveBody()
	{
		_saveDataTable["Body"] = BodyController.Instance.ToDynamicList();
		return true;
	}
	
	private bool SaveBribelixDynamic()
	{
		_saveDataTable["BribelixDynamicData"] = GameDataCenter.Instance.BribelixData.bribelixDynamic.data;
		return true;
	}
	
	private bool SaveTutorialProgress()
	{
		_saveDataTable["TutorialProgress"] = TutorialController.Instance.tutorialProgress;
		return true;
	}
	
	private bool SaveSettings()
	{
		_saveDataTable["isSoundMute"] = AudioManager.Instance.isSoundMute;
		_saveDataTable["isMusicMute"] = AudioManager.Instance.isMusicMute;
		_saveDataTable["RateUsPressed"] = RateReminder.Instance.isRateusPressed;
		
		return true;
	}
	
	
	private void SaveFile()
	{
		// Json.NET writes this DateTime as a date string and turns it back into a DateTime when
		// reading into a Hashtable, which lets DelayedLoad cast it.
		_saveDataTable["TimeStamp"] = System.DateTime.Now;
		_saveDataTable["RealtimeSinceStartup"] = Time.realtimeSinceStartup;
		
		string path = Application.persistentDataPath + SAVE_FILENAME;
		// Ignore drops properties that would loop back to an object already being written instead
		// of throwing.
		string jsonString = JsonConvert.SerializeObject(_saveDataTable, Formatting.None,
				new JsonSerializerSettings { 
				    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
				});
		
		Debug.Log("Save file to: " + path);
		File.WriteAllText (path, jsonString);
	}
	
	public void LoadThenStart()
	{
		if (loadingObj != null)
		{
			loadingObj.SetActive(true);
		}
		
		Load();
		// StartGame runs right away, before the delayed parse applies the saved data.
		GameDataCenter.Instance.BribelixData.StartGame(false);
	}
	
	public bool Load()
	{
		// Returns true as soon as the file is read; parsing and applying happen later in
		// DelayedLoad.
		_saveDataTable.Clear();
		
		if (!File.Exists(Application.persistentDataPath + SAVE_FILENAME))
		{
			Debug.LogError("Save file doesn't exist!");
			return false;
		}
		
		_saveFileContent = File.ReadAllText(Application.persistentDataPath + SAVE_FILENAME);
		
		// CheckAndSave tests IsInvoking("DelayedLoad") to refuse saving during this delay.
		Invoke("DelayedLoad",LOAD_DELAY);
		
		return true;
	}
	
	public void LoadWithoutStart()
	{
		_saveDataTable.Clear();
		
		if (!File.Exists(Application.persistentDataPath + SAVE_FILENAME))
		{
			Debug.LogError("Save file doesn't exist!");
			return ;
		}
		
		_saveFileContent = File.ReadAllText(Application.persistentDataPath + SAVE_FILENAME);
		
		// Nested values stay as Json.NET tokens, so every reader re-parses them from ToString.
		_saveDataTable = JsonConvert.DeserializeObject<Hashtable>(_saveFileContent);
	}
	
	public void DelayedLoad()
	{
		Debug.Log("Continue to load data: " + _saveFileContent);
		
		_saveDataTable = JsonConvert.DeserializeObject<Hashtable>(_saveFileContent);
		Debug.Log("Load data saved@" + _saveDataTable["TimeStamp"]);
		
		// Needs a TimeStamp entry parsed as a DateTime; if the key is missing, the cast of null
		// throws.
		System.TimeSpan ts = System.DateTime.Now - (System.DateTime)_saveDataTable["TimeStamp"];
				
		_timeDifferenceToSave = (float)ts.TotalSeconds;
		
		Debug.Log("_timeDifferenceToSave: " + _timeDifferenceToSave);
		
		
		// Bribelix data and the shop records are restored first; the collection and body are loaded
		// after them.
		LoadBribelixDynamic();
		LoadCollection();
		LoadBody();
		LoadTutorialProgress();
		LoadSettings();
		
		if (onLoadComplete != null)
		{
			onLoadComplete();
		}
		
		if (loadingObj != null)
		{
			loadingObj.SetActive(false);
		}
		
		// Runs after onLoadComplete and after the loading object is hidden.
		InputController.Instance.LockInput(2.0f); // lock input so the player won't be able to drag body when the game is starting
	
		// Refreshed again after the body and collection have been restored, not just after its own
		// data loaded.
		GameDataCenter.Instance.BribelixData.bribelixDynamic.Refresh();
	}
	
	private bool LoadCollection()
	{
		// A missing section logs and returns false, but DelayedLoad ignores the result and goes on
		// to the next one.
		if (!_saveDataTable.ContainsKey("Collection") || _saveDataTable["Collection"] == null)
		{
			Debug.LogError("Unknown key: Collection");
			return false;
		}
		
		Debug.Log (_saveDataTable["Collection"].ToString());
		
		// The JArray's JSON text is parsed again into a list of body IDs.
		System.Collections.Generic.List<string> newId = JsonConvert.DeserializeObject<System.Collections.Generic.List<string>>(_saveDataTable["Collection"].ToString());
		
		if (newId == null)
		{
			Debug.Log ("newId is null!");
		}
		else
		{
			Debug.Log ("new iD: " + newId.Count);
		}
		
		// The collection is emptied and rebuilt from the saved IDs, each mapped back to body data
		// through GetDataFromBodyID; repeated IDs overwrite one entry.
		CollectionController.Instance.BodydataCollection.Clear();
		for (int i = 0; i < newId.Count; i++)
		{
			Debug.Log ("Restore collection id = " + newId[i]);
			CollectionController.Instance.BodydataCollection[newId[i]] = GameDataCenter.Instance.BodyData.GetDataFromBodyID(newId[i]);
		}
		
		CollectionController.Instance.Refresh();
		
		return true;
	}

	private bool LoadBody()
	{
		if (!_saveDataTable.ContainsKey("Body") || _saveDataTable["Body"] == null)
		{
			Debug.LogError("Unknown key: body");
			return false;
		}
		
		System.Collections.Generic.List<BodyDynamicData> dataList = JsonConvert.DeserializeObject<System.Collections.Generic.List<BodyDynamicData>>(_saveDataTable["Body"].ToString());
		
		for (int i = 0; i < dataList.Count; i++)
		{
			Debug.Log ("Load dynamic body: " + dataList[i].ID);
		}
		
		// The elapsed time since the save is passed along with the restored list.
		BodyController.Instance.LoadFromDynamicList(dataList, _timeDifferenceToSave);
		
		LengthLabelLevelUpTween.Instance.RefreshLength();
		
		return true;
	}
	
	private bool LoadBribelixDynamic()
	{
		if (!_saveDataTable.ContainsKey("BribelixDynamicData") || _saveDataTable["BribelixDynamicData"] == null)
		{
			Debug.LogError("Unknown key: BribelixDynamicData");
			return false;
		}
		
		GameDataCenter.Instance.BribelixData.bribelixDynamic.data = JsonConvert.DeserializeObject<BribelixDynamicData>(_saveDataTable["BribelixDynamicData"].ToString());
		
		GameDataCenter.Instance.BribelixData.bribelixDynamic.Refresh();
		
		// cali shop record back
		GameDataCenter.Instance.NewShopData.ParseShopBoughtItemRecord();
		// Elapsed value passed on is wall-clock seconds since the save plus the saved
		// realtimeSinceStartup minus the current one. For example, 300 + 1000 - 20 = 1280.
		GameDataCenter.Instance.NewShopData.ParseShopItemRentingRecord(_timeDifferenceToSave + System.Convert.ToSingle(_saveDataTable["RealtimeSinceStartup"]) - Time.realtimeSinceStartup);
		
		
		return true;
	}
	
	private bool LoadTutorialProgress()
	{
		// Unlike the sections above, there is no key check here; a missing key makes ToString
		// throw.
		TutorialController.Instance.tutorialProgress = JsonConvert.DeserializeObject<int>(_saveDataTable["TutorialProgress"].ToString());
		Debug.Log("LoadTutorialProgress: " + TutorialController.Instance.tutorialProgress);
		
		return true;
	}
	
	private bool LoadSettings()
	{
		// The saved booleans come back as True or False text, which Convert.ToBoolean reads.
		AudioManager.Instance.isSoundMute = System.Convert.ToBoolean(_saveDataTable["isSoundMute"].ToString());
		AudioManager.Instance.MuteSound(AudioManager.Instance.isSoundMute);
		
		AudioManager.Instance.isMusicMute = System.Convert.ToBoolean(_saveDataTable["isMusicMute"].ToString());
		AudioManager.Instance.MuteMusic(AudioManager.Instance.isMusicMute);
		
		OptionController.Instance.RefreshAudioButtonStates();
		
		RateReminder.Instance.isRateusPressed = System.Convert.ToBoolean(_saveDataTable["RateUsPressed"].ToString());
		
		return true;
	}
	
	
	/// <summary>
	/// Reads the save without touching game state so startup can look at bribelix data and tutorial step
	/// early; fields stay default when the file or key is missing.
	/// </summary>
	public PreloadData PreloadSavedData()
	{
		LoadWithoutStart();
		
		PreloadData preloadData = new PreloadData();
		// The table is null only if the file's content parses to nothing; a missing file leaves it
		// empty, so both fields keep their defaults.
		if (_saveDataTable != null)
		{
			if (_saveDataTable.ContainsKey("BribelixDynamicData"))
			{
				preloadData.dynamicData = JsonConvert.DeserializeObject<BribelixDynamicData>(_saveDataTable["BribelixDynamicData"].ToString());
			}
			
			if (_saveDataTable.ContainsKey("TutorialProgress"))
			{
				preloadData.tutorialProgress = JsonConvert.DeserializeObject<int>(_saveDataTable["TutorialProgress"].ToString());
			}
		}
		
		// Fires whether or not a save file was found.
		if (onPreloadComplete != null)
		{
			onPreloadComplete();
		}
		
		return preloadData;
	}
}

/// <summary>
/// Result of PreloadSavedData: dynamicData is null and tutorialProgress is 0 unless the save held
/// them.
/// </summary>
public class PreloadData
{
	public BribelixDynamicData dynamicData;
	public int tutorialProgress;
}
