/*
 * Loads game tables from a spreadsheet web service into the game's data centers, in play or in the
 * editor. GetData requests the sheet named by type using the connector's URL and spreadsheet id.
 * HandleWWW deserializes the JSON reply with Json.NET into that sheet's data center, then reports
 * success or failure through onGetDataFinished. GetAllData chains the sheets one at a time by
 * hooking GetNextData onto that callback. Ticking goUpdate or goCommit in the inspector runs a
 * fetch or a send on the next Update.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class GoogleDocFetcher : MonoBehaviour {
    private static GoogleDocFetcher _instance = null;          //The singleton

    public static GoogleDocFetcher Instance {                //The static reference to the singleton
        get { return _instance; }                       //Returns the private reference variable, which has been defined in the if statement below
    }
    void Awake() {
        if (_instance == null) {
            _instance = this;
        }
    }

    /// <summary>
    /// Order matters: GetNextData walks these by value from BodyData up to, but not including, All.
    /// </summary>
    public enum ESheetType {
        BodyData,
        Food,
        FoodPack,
        /** @anchor sheet_foodpack_pattern */
        FoodPackPattern,
        /** @anchor sheet_foodpack_pattern_progression */
        FoodPackPatternProgression,
        LevelData,
        Soil,
        Environment,
        Treasure,
        MoldStages,
        Item,
        Shop,
        Title,
        FoodPackProgression,
        Localization,
        Tutorial,
        All
    };

    /// <summary>
    /// Called once per GetData with whether the sheet arrived and parsed.
    /// </summary>
    public delegate void OnGetDataFinished(bool isSuccessed);
    public OnGetDataFinished onGetDataFinished = null;

    public delegate void OnGetAllDataFinished(bool isSuccessed);
    public OnGetAllDataFinished onGetAllDataFinished = null;

    /// <summary>
    /// The sheet fetched or sent next; its enum name goes into the request.
    /// </summary>
    public ESheetType type = ESheetType.BodyData;
    public UnityDataConnector conn;
    public bool goUpdate = false;
    public bool goCommit = false;

	public BodyDataCenter bodyDataCenter;
	public FeedDataCenter foodDataCenter;
	public FeedPackDataCenter foodpackDataCenter;
    public BribelixDataCenter bribelixDataCenter;

	public SoilDataCenter soilDataCenter;
	public EnvironmentDataCenter environmentDataCenter;
	public TreasureDataCenter treasureDataCenter;
	public MoldDataCenter moldDataCenter;
    public ShopDataCenter shopDataCenter;
    public ItemDataCenter itemDataCenter;
    public NewShopDataCenter newShopDataCenter;

	public TitleDataCenter titleDataCenter;
	public FoodPackProgressionDataCenter foodLevelDataCenter;

    /** @anchor GoogleDocFetcher_foodPackPatternDataCenter */
    public FoodpackPatternDataCenter foodPackPatternDataCenter;
    public LocalizationManager localizationManager;

    public TutorialDataCenter tutorialDataCenter;

    [ExecuteInEditMode]
    void Update()
    {
        if(goUpdate)
        {
            goUpdate = false;
            GetData();
        }
        if(goCommit)
        {
            goCommit = false;
            SetData();
        }
    }

    [ExecuteInEditMode]
    public void GetData()
    {

        // The enum name becomes the sheet parameter, for example sheet=BodyData.
        string uri = conn.webServiceUrl + "?ssid=" + conn.spreadsheetId + "&sheet=" + type + "&pass=" + conn.password + "&action=GetData";

        // The logged address leaves out the pass field.
        Debug.Log("Connecting to webservice on " + conn.webServiceUrl + "?ssid=" + conn.spreadsheetId + "&sheet=" + type + "&action=GetData");

        WWW theWWW = new WWW(uri);
        StartCoroutine(HandleWWW(theWWW));
    }

    private IEnumerator HandleWWW(WWW theWWW)
    {
        // Wait until WWW job is finished
        if (!theWWW.isDone)
            yield return theWWW;

        // A network or server error reports false and writes nothing.
        if (!string.IsNullOrEmpty(theWWW.error)) {
            Debug.Log("WWW failed: " + theWWW.error);
            if(onGetDataFinished != null)
                onGetDataFinished(false);
            yield break;
        }

        Debug.Log("Data: " + theWWW.text);

        // A reply that is not the sheet's rows (an error page, say) reports false like a failed request.
        try {
        // Each case replaces one data center's list, and some also convert or process it at once.
        // A type with no case, such as All, changes nothing and still reports true.
        switch(type) 
        {
			case ESheetType.BodyData:
				bodyDataCenter.BodyDataList = new List<BodyData> (JsonConvert.DeserializeObject<BodyData[]> (theWWW.text));
                bodyDataCenter.ConvertToGameData();
                break;
            
			case ESheetType.Food:
                foodDataCenter.FeedDataList = new List<FeedData>(JsonConvert.DeserializeObject<FeedData[]>(theWWW.text));
                foodDataCenter.ConvertToGameData();
                break;
            
			case ESheetType.FoodPack:
				foodpackDataCenter.feedPackList = new List<FeedPackData>(JsonConvert.DeserializeObject<FeedPackData[]>(theWWW.text));
                foodpackDataCenter.ConvertToGameData();
                break;
            
			case ESheetType.LevelData:
                bribelixDataCenter.bribelixLevel.levelDataList = new List<LevelData>(JsonConvert.DeserializeObject<LevelData[]>(theWWW.text));
                break;
            
			case ESheetType.Environment:
                environmentDataCenter.environmentDataList = new List<EnvironmentData>(JsonConvert.DeserializeObject<EnvironmentData[]>(theWWW.text));
                environmentDataCenter.RefreshData();
                break;
            
			case ESheetType.Soil:
                soilDataCenter.soilDataList = new List<SoilData>(JsonConvert.DeserializeObject<SoilData[]>(theWWW.text));
                break;
            
			case ESheetType.Treasure:
                treasureDataCenter.treasureDataList = new List<TreasureData>(JsonConvert.DeserializeObject<TreasureData[]>(theWWW.text));
                break;
            
			case ESheetType.MoldStages:
                moldDataCenter.dataList = new List<MoldData> (JsonConvert.DeserializeObject<MoldData[]> (theWWW.text));
                break;
            
			case ESheetType.Item:
                itemDataCenter.itemDataList = new List<ItemData> (JsonConvert.DeserializeObject<ItemData[]> (theWWW.text));
                break;
            
			case ESheetType.Shop:
				newShopDataCenter.shopDataList = new List<NewShopData> (JsonConvert.DeserializeObject<NewShopData[]> (theWWW.text));
                break;
            
			case ESheetType.Title:
                titleDataCenter.titleDataList = new List<TitleData> (JsonConvert.DeserializeObject<TitleData[]> (theWWW.text));
                break;
            
			case ESheetType.FoodPackProgression:
				foodLevelDataCenter.dataList = new List<FoodPackProgressionData> (JsonConvert.DeserializeObject<FoodPackProgressionData[]> (theWWW.text));
                break;
            
			case ESheetType.FoodPackPattern:
                foodPackPatternDataCenter.rawData = new List<FoodpackSubPatternDataRaw>(JsonConvert.DeserializeObject<FoodpackSubPatternDataRaw[]>(theWWW.text));
                break;

			case ESheetType.FoodPackPatternProgression:
				foodPackPatternDataCenter.levelProgression = new List<FoodpackPatternProgressionData>(JsonConvert.DeserializeObject<FoodpackPatternProgressionData[]>(theWWW.text));
                break;

            case ESheetType.Localization:
                localizationManager.SetText(new List<LocalizationRow>(JsonConvert.DeserializeObject<LocalizationRow[]>(theWWW.text)));
                break;

            case ESheetType.Tutorial:
                tutorialDataCenter.rawDataList = new List<TutorialRawData>(JsonConvert.DeserializeObject<TutorialRawData[]>(theWWW.text));
                tutorialDataCenter.ProcessRawData();
                break;
        }
        } catch (JsonException) {
            if(onGetDataFinished != null)
                onGetDataFinished(false);
            yield break;
        }

        //Once Data is Obtained
        if (onGetDataFinished != null)
            onGetDataFinished(true);
    }

    /// <summary>
    /// Assigning null drops any other listener, so only the walk responds while it runs.
    /// </summary>
    public void GetAllData()
    {
        type = ESheetType.BodyData;
        onGetDataFinished = null;
        onGetDataFinished += GetNextData;
        GetData();
    }

    /// <summary>
    /// Runs for each finished sheet whether it succeeded or not, so one failed sheet does not stop
    /// the walk.
    /// </summary>
    public void GetNextData(bool isSuccessed)
    {
        // Environment and Treasure are skipped, so after Soil the walk goes on to MoldStages.
        // After Tutorial the next value is All and the walk ends.
        int next = (int)type + 1;
        if(next < (int)ESheetType.All)
        {
            type = (ESheetType)next;
            while(type == ESheetType.Treasure || type == ESheetType.Environment)
                type = (ESheetType)((int)type + 1);

            GetData();
        }
        else
        {
            // The walk is over, so a later single fetch does not walk on.
            onGetDataFinished -= GetNextData;
            // Reports true once the walk ends.
            if(onGetAllDataFinished != null)
                onGetAllDataFinished(true);
        }
    }

    [ExecuteInEditMode]
    public void SetData()
    {
        // Sends the same query with action=SetData and does not read the reply.
        string uri = conn.webServiceUrl + "?ssid=" + conn.spreadsheetId +"&sheet=" + type + "&pass=" + conn.password + "&action=SetData";
        Debug.Log("Sending data:\n" + conn.webServiceUrl + "?ssid=" + conn.spreadsheetId + "&sheet=" + type + "&action=SetData");
        
        WWW w = new WWW(uri);
        
        // Wait put won't be confirmed
    }
}
