using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Reads the game's tables from data/ into the data centers, as the scene held them after the
/// editor's GoogleDocFetcher had imported each sheet. Sheet files (named after
/// GoogleDocFetcher.ESheetType) are deserialized and converted exactly as the fetcher does; the
/// scene-only tables are files named after their component, one key per public field.
/// </summary>
public static class DataLoader
{
	static string _dataDir;

	/// <summary>The data/ folder, found by walking up from the working folder, then from the exe's folder.</summary>
	public static string DataDir
	{
		get
		{
			if (_dataDir == null)
				_dataDir = FindDataDir();
			return _dataDir;
		}
	}

	static string FindDataDir()
	{
		foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
		{
			for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
			{
				string candidate = Path.Combine(dir.FullName, "data");
				if (File.Exists(Path.Combine(candidate, "BodyData.json")))
					return candidate;
			}
		}
		throw new DirectoryNotFoundException("data/ not found above " + Directory.GetCurrentDirectory() + " or " + AppContext.BaseDirectory);
	}

	/// <summary>The text of data/NAME.json: what the sheet service answers for that sheet.</summary>
	public static string ReadSheet(string name)
	{
		return File.ReadAllText(Path.Combine(DataDir, name + ".json"));
	}

	/// <summary>A sheet's rows, deserialized as GoogleDocFetcher.HandleWWW does.</summary>
	static List<T> Rows<T>(GoogleDocFetcher.ESheetType sheet)
	{
		return new List<T>(JsonConvert.DeserializeObject<T[]>(ReadSheet(sheet.ToString())));
	}

	/// <summary>
	/// Fills every data center under gameDataCenter. Call it while the children are still inactive,
	/// so that each center's Awake (which builds its lookups from these lists) runs afterwards.
	/// Prefabs under Art/BodySet/ should be registered before: BodyData conversion loads the
	/// body sprites there.
	/// </summary>
	public static void Fill(GameObject gameDataCenter)
	{
		// 1. The creature's tuning and the level rows first: nothing below needs them, but the food
		//    pack buttons (step 4) read bribelixDynamic.data.currentFeedPackID.
		BribelixDataCenter bribelix = Center<BribelixDataCenter>(gameDataCenter, "BribelixData");
		FillFields(bribelix, "BribelixDataCenter");
		if (bribelix.bribelixLevel == null)
			bribelix.bribelixLevel = new BribelixLevelData();
		bribelix.bribelixLevel.levelDataList = Rows<LevelData>(GoogleDocFetcher.ESheetType.LevelData);

		// 2. Bodies: list, then the center's conversion (sprites, lookup).
		BodyDataCenter body = Center<BodyDataCenter>(gameDataCenter, "BodyData");
		body.BodyDataList = Rows<BodyData>(GoogleDocFetcher.ESheetType.BodyData);
		body.ConvertToGameData();

		// 3. Foods: FeedDataCenter.Awake throws on an unconverted row, so convert before it wakes.
		//    Also before the packs, whose buttons look foods up by id.
		FeedDataCenter food = Center<FeedDataCenter>(gameDataCenter, "FoodData");
		food.FeedDataList = Rows<FeedData>(GoogleDocFetcher.ESheetType.Food);
		food.ConvertToGameData();

		// 4. Food packs: the center's ConvertToGameData converts each pack, rebuilds the lookup, then
		//    calls FoodPackButtonController.Instance.ScanButtons(). In the editor that last call failed
		//    harmlessly when the button list was not awake, after the packs were converted and kept.
		//    Here the same: the whole step when the button list is awake, else the packs' own step;
		//    the lookup is rebuilt by the center's Awake and the buttons scan in their own Start.
		FeedPackDataCenter pack = Center<FeedPackDataCenter>(gameDataCenter, "FoodPackData");
		pack.feedPackList = Rows<FeedPackData>(GoogleDocFetcher.ESheetType.FoodPack);
		if (FoodPackButtonController.Instance != null && GameDataCenter.Instance != null)
		{
			pack.ConvertToGameData();
		}
		else
		{
			for (int i = 0; i < pack.feedPackList.Count; i++)
				pack.feedPackList[i].ConvertToGameData();
		}

		// 5. Patterns: the fetcher only sets the lists; the center's Awake converts them.
		FoodpackPatternDataCenter pattern = Center<FoodpackPatternDataCenter>(gameDataCenter, "FoodPackPatternData");
		pattern.rawData = Rows<FoodpackSubPatternDataRaw>(GoogleDocFetcher.ESheetType.FoodPackPattern);
		pattern.levelProgression = Rows<FoodpackPatternProgressionData>(GoogleDocFetcher.ESheetType.FoodPackPatternProgression);

		// 6. Sheets that only replace their list; each center's Awake builds its lookup.
		Center<SoilDataCenter>(gameDataCenter, "SoilData").soilDataList = Rows<SoilData>(GoogleDocFetcher.ESheetType.Soil);
		Center<TreasureDataCenter>(gameDataCenter, "TreasureData").treasureDataList = Rows<TreasureData>(GoogleDocFetcher.ESheetType.Treasure);
		Center<MoldDataCenter>(gameDataCenter, "MoldData").dataList = Rows<MoldData>(GoogleDocFetcher.ESheetType.MoldStages);
		Center<ItemDataCenter>(gameDataCenter, "ItemData").itemDataList = Rows<ItemData>(GoogleDocFetcher.ESheetType.Item);
		Center<NewShopDataCenter>(gameDataCenter, "NewShopData").shopDataList = Rows<NewShopData>(GoogleDocFetcher.ESheetType.Shop);
		Center<TitleDataCenter>(gameDataCenter, "TitleData").titleDataList = Rows<TitleData>(GoogleDocFetcher.ESheetType.Title);
		Center<FoodPackProgressionDataCenter>(gameDataCenter, "FoodPackProgressionData").dataList = Rows<FoodPackProgressionData>(GoogleDocFetcher.ESheetType.FoodPackProgression);

		// 7. Environment: the fetcher runs RefreshData = BuildDataDict + GroundController.SetGround().
		//    The ground is laid by GroundController.Start at start (it needs the soil lookup, the
		//    level rows and its own scene parts), so only the lookup half runs here.
		EnvironmentDataCenter environment = Center<EnvironmentDataCenter>(gameDataCenter, "EnvironmentData");
		environment.environmentDataList = Rows<EnvironmentData>(GoogleDocFetcher.ESheetType.Environment);
		environment.BuildDataDict();

		// 8. Tutorial: raw rows, then ProcessRawData, which clears tutorialList (Unity's serializer
		//    gives an empty list where plain .NET leaves null).
		TutorialDataCenter tutorial = Center<TutorialDataCenter>(gameDataCenter, "TutorialData");
		if (tutorial.tutorialList == null)
			tutorial.tutorialList = new List<TutorialRecord>();
		tutorial.rawDataList = Rows<TutorialRawData>(GoogleDocFetcher.ESheetType.Tutorial);
		tutorial.ProcessRawData();

		// 9. The legacy shop's items (scene-only). ShopDataCenter.Awake reads GameDataCenter.Instance
		//    and the BribelixData of step 1.
		FillFields(Center<ShopDataCenter>(gameDataCenter, "ShopData"), "ShopDataCenter");
	}

	/// <summary>The localized text rows, as the fetcher's Localization sheet sets them.</summary>
	public static void FillLocalization(LocalizationManager m)
	{
		m.SetText(Rows<LocalizationRow>(GoogleDocFetcher.ESheetType.Localization));
		// Already awake: its dictionaries were built from the old rows.
		if (m._allTextDict != null)
			m.BuildDataDict();
	}

	public static void FillLengthBooster(LengthBoosterDataCenter c)
	{
		FillFields(c, "LengthBoosterDataCenter");
	}

	/// <summary>The option hint pages (TutorialController.optionHintList).</summary>
	public static void FillTutorialController(TutorialController c)
	{
		FillFields(c, "TutorialController");
	}

	/// <summary>
	/// A scene-only table: data/FILE.json is an object whose keys are public fields of the
	/// component; each is read as its field's type, as the inspector held it.
	/// </summary>
	public static void FillFields(Component component, string file)
	{
		JObject values = JObject.Parse(ReadSheet(file));
		foreach (KeyValuePair<string, JToken> pair in values)
		{
			FieldInfo field = component.GetType().GetField(pair.Key, BindingFlags.Public | BindingFlags.Instance);
			if (field == null)
				throw new InvalidDataException(file + ".json: " + component.GetType().Name + " has no public field " + pair.Key);
			field.SetValue(component, pair.Value.ToObject(field.FieldType));
		}
	}

	/// <summary>
	/// The center on the child that GameDataCenter.CheckDataObj looks up, or on gameDataCenter
	/// itself, where CheckDataObj falls back to.
	/// </summary>
	static T Center<T>(GameObject gameDataCenter, string childName) where T : Component
	{
		Transform child = gameDataCenter.transform.FindChild(childName);
		T center = child != null ? child.gameObject.GetComponent<T>() : null;
		if (center == null)
			center = gameDataCenter.GetComponent<T>();
		if (center == null)
			throw new InvalidOperationException("GameDataCenter has no " + childName + " with a " + typeof(T).Name);
		return center;
	}
}
