// The research shop's parts that SceneMenus.cs leaves out: the list row prefab ("Shop/ShopListButton") with its action
// buttons, labels, drag and badge; the list's drag and layout; the tabs' badges; a button that jumps to the IAP page;
// the blank art that bought items put on the creature and in the item dock; and the legacy lists' ForbidCrossDrag.
using Newtonsoft.Json.Linq;
using UnityEngine;

public static partial class SceneBuilder
{
	static readonly string[] ShopTabs = { "ProgPack", "Crystal", "Necklace", "Costume" };

	static void BuildShopParts()
	{
		const string shop = "UIRoot/Shop";
		const string list = shop + "/SubPage/ScrollView";

		// A row of the list (ShopListButton, SetButtonInfo): its icon and texts, a button per state under Buttons (the
		// coin price on Buy, the store's price on BuyIAP), the drag that scrolls the list (UIDragScrollView), and its
		// badge (NewItemHint) on the NewItem mark of its category.
		Prefab("Shop/ShopListButton", p =>
		{
			var row = p.AddComponent<ShopListButton>();
			p.AddComponent<BoxCollider>().size = new Vector3(600, 140, 0);
			p.AddComponent<UIDragScrollView>();
			var hint = p.AddComponent<NewItemHint>();
			row._iconSprite = Add<UI2DSprite>(p, "Icon");
			row._nameLabel = Label(p, "Name");
			row._descriptionLabel = Label(p, "Description");
			row._buttonRoot = Obj(p, "Buttons").transform;
			row._buyButton = Label(p, "Buttons/Buy", "Buy").gameObject;
			row._gemPriceLabel = Label(p, "Buttons/Buy/Price");
			row._equipButton = Label(p, "Buttons/Equip", "Equip").gameObject;
			row._equippedButton = Label(p, "Buttons/Equipped", "Equipped").gameObject;
			row._iapBuyButton = Label(p, "Buttons/BuyIAP", "Buy").gameObject;
			row._iapPriceLabe = Label(p, "Buttons/BuyIAP/Price");
			row._waitCDButton = Label(p, "Buttons/WaitCD", "Come back tomorrow").gameObject;
			row._freeButton = Label(p, "Buttons/Free", "Free").gameObject;
			foreach (var category in new[] { "Crystal", "Necklace", "Other", "Costume", "ProgPack" })
				Add<UI2DSprite>(p, "NewItem/" + category).sprite2D = Blank("Shop_NewItem_" + category, 30, 30);
			foreach (var mark in p.transform.Find("NewItem").GetComponentsInChildren<UI2DSprite>(true)) mark.enabled = false;
			hint.newHintTween = Tween<TweenScale>(Obj(p, "NewItem"));
			hint.newHintTween.style = UITweener.Style.PingPong;
			((TweenScale)hint.newHintTween).to = new Vector3(1.2f, 1.2f, 1f);
		});

		// The list: rows one under another; the view's drag (UIDragScrollView) moves the grid, which
		// KillTempDockChildren scrolls back to where the old rows were.
		var grid = Get<UIGrid>(list + "/Grid");
		Add<UIPanel>(list + "/Grid");
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.cellHeight = 150;
		Add<UIDragScrollView>(list).scrollView = Get<UIScrollView>(list + "/Grid");
		// The sub-page below the main page, so that the camera's warp to it shows.
		Obj(shop + "/SubPage").transform.localPosition = new Vector3(0, -2000, 0);

		// The detail popup (ShopDetailPage): the page runs (its Start subscribes to purchases), its UIShop_Info hides
		// until Show; its buttons' captions. Its data holds an empty item, as the inspector holds a serialized class.
		var detail = Get<ShopDetailPage>(shop + "/DetailPage");
		detail.data = new NewShopData();
		detail.RESEARCH_STRING = "Research";
		detail.UPGRADE_STRING = "Upgrade";
		detail.BUY_STRING = "Buy";
		detail.REEQUIPPED_STRING = "Equip";
		detail.RENT_STRING = "Rent";
		detail.USE_STRING = "Use";
		foreach (var button in new[] { "ButtonUpgrade", "ButtonBuyable", "ButtonUsable" }) Label(shop + "/DetailPage/UIShop_Info/buttonGroup/" + button);
		Obj(shop + "/DetailPage").transform.localPosition = new Vector3(0, -4000, 0);

		// Each tab's badge: how many unbought items of its category the coins can pay (NewItemHint).
		foreach (var category in ShopTabs)
		{
			var hint = Add<NewItemHint>(shop + "/MainPage/" + category + "/NewItemHint");
			hint.categoryNameList = new System.Collections.Generic.List<string> { category };
			hint.BGSprite = Add<UI2DSprite>(shop + "/MainPage/" + category + "/NewItemHint/BG");
			hint.BGSprite.sprite2D = Blank("Shop_Badge", 40, 40);
			hint.NumberLabel = Label(shop + "/MainPage/" + category + "/NewItemHint/Number");
		}

		// Beside the money: a button that opens the IAP page (RedirectToShopButton).
		Add<RedirectToShopButton>("UIRoot/Camera/TotalBodyScore/GetCoins").toCategory = NewShopData.EShopCategory.IAP;
		Add<BoxCollider>("UIRoot/Camera/TotalBodyScore/GetCoins");
		Label("UIRoot/Camera/TotalBodyScore/GetCoins/Label", "+");

		// The art of the items (no art: blank sprites named after the prefab): the hats and glasses that BribelixEquip
		// puts on the head, and the models that ItemDockController puts in the dock of the item's category.
		foreach (JObject item in JArray.Parse(DataLoader.ReadSheet("Item")))
		{
			string function = (string)item["Function"], parameter = (string)item["Parameter"], category = (string)item["Category"];
			if (function == "EquipHat") BlankPrefab("Art/Hat/" + parameter);
			if (function == "EquipGlass") BlankPrefab("Art/Glass/" + parameter);
			if (category != "IAP") BlankPrefab("Art/Item/" + category + "/" + item["img"] + "_prefab");
		}

		// The legacy shop's lists: a drag on a row goes on to the list's scroll view (ForbidCrossDrag).
		foreach (var legacyList in new[] { "UIRoot/LegacyShop/ItemList", "UIRoot/LegacyShop/FoodPackList" })
		{
			Add<ForbidCrossDrag>(legacyList);
			Add<UIScrollView>(legacyList + "/Grid");
		}
	}

	static void BlankPrefab(string path)
	{
		string name = path.Substring(path.LastIndexOf('/') + 1);
		Prefab(path, p => p.AddComponent<SpriteRenderer>().sprite = Blank(name, 100, 100));
	}
}
