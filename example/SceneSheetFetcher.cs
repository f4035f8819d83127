// The editor's spreadsheet import tool in the scene: GoogleDocFetcher linked to every data center and to its connector,
// whose web service is SHEET_SERVICE_URL, or the sheet service stand-in started here on 127.0.0.1.
using System;
using UnityEngine;

public static partial class SceneBuilder
{
	/// <summary>
	/// Holds the SheetService that BuildSheetFetcher starts when no external service URL is given;
	/// it stays null when SHEET_SERVICE_URL is set.
	/// </summary>
	static SheetService sheetService;

	/// <summary>
	/// Wires GoogleDocFetcher to its UnityDataConnector and to each data center, so the import tool
	/// can refill the scene's data.
	/// </summary>
	static void BuildSheetFetcher()
	{
		var fetcher = Add<GoogleDocFetcher>("GoogleDocFetcher");
		var conn = fetcher.conn = Add<UnityDataConnector>("GoogleDocFetcher");
		// A non-empty SHEET_SERVICE_URL selects an outside web service; otherwise the next line
		// starts a SheetService over DataLoader.DataDir and uses its Url.
		conn.webServiceUrl = Environment.GetEnvironmentVariable("SHEET_SERVICE_URL");
		if (string.IsNullOrEmpty(conn.webServiceUrl)) conn.webServiceUrl = (sheetService = new SheetService(DataLoader.DataDir)).Url;
		conn.spreadsheetId = "local";
		// All fifteen data centers that BuildData creates under GameDataCenter are linked here,
		// along with LocalizationManager, each by its child's path.
		fetcher.bodyDataCenter = Get<BodyDataCenter>("GameDataCenter/BodyData");
		fetcher.foodDataCenter = Get<FeedDataCenter>("GameDataCenter/FoodData");
		fetcher.foodpackDataCenter = Get<FeedPackDataCenter>("GameDataCenter/FoodPackData");
		fetcher.bribelixDataCenter = Get<BribelixDataCenter>("GameDataCenter/BribelixData");
		fetcher.soilDataCenter = Get<SoilDataCenter>("GameDataCenter/SoilData");
		fetcher.environmentDataCenter = Get<EnvironmentDataCenter>("GameDataCenter/EnvironmentData");
		fetcher.treasureDataCenter = Get<TreasureDataCenter>("GameDataCenter/TreasureData");
		fetcher.moldDataCenter = Get<MoldDataCenter>("GameDataCenter/MoldData");
		fetcher.shopDataCenter = Get<ShopDataCenter>("GameDataCenter/ShopData");
		fetcher.itemDataCenter = Get<ItemDataCenter>("GameDataCenter/ItemData");
		fetcher.newShopDataCenter = Get<NewShopDataCenter>("GameDataCenter/NewShopData");
		fetcher.titleDataCenter = Get<TitleDataCenter>("GameDataCenter/TitleData");
		fetcher.foodLevelDataCenter = Get<FoodPackProgressionDataCenter>("GameDataCenter/FoodPackProgressionData");
		fetcher.foodPackPatternDataCenter = Get<FoodpackPatternDataCenter>("GameDataCenter/FoodPackPatternData");
		fetcher.localizationManager = Get<LocalizationManager>("LocalizationManager");
		fetcher.tutorialDataCenter = Get<TutorialDataCenter>("GameDataCenter/TutorialData");
	}
}
