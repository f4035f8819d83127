// The research shop: its tabs and rows, buying and equipping, renting, the restore on a continue, the IAP page, the
// free coins, the badges and the new marks, and the drag on a lab row (UIDragScrollView) or a legacy one (ForbidCrossDrag).
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Every test first makes a save through SaveWithCoins and then starts a fresh process with
/// Flows.Continue, so each run loads that save. Most tests check the error log for "exception:"
/// themselves at the end.
/// </summary>
public class ShopTests
{
	/// <summary>
	/// Opens the research lab from the bottom menu; the Tab prefix then picks a tab on its main
	/// page.
	/// </summary>
	const string Lab = "tap UIRoot/Camera/BottomMenu/UIGeneralMain_Research";
	const string Tab = "tap UIRoot/Shop/MainPage/";
	/// <summary>
	/// Each shop row is a child of this grid named by its item id, and Row turns that id into a
	/// tap.
	/// </summary>
	const string Grid = "UIRoot/Shop/SubPage/ScrollView/Grid/";
	const string Money = "show UIRoot/Camera/HUD/MoneyLabel";
	const string MoneyIs = "UIRoot/Camera/HUD/MoneyLabel: ";
	/// <summary>
	/// Effects and Dynamic print one JSON line each, so tests index the output lines by the order
	/// in which these gets run.
	/// </summary>
	const string Effects = "get ItemEffectManager ItemEffectManager dynamicData";
	const string Dynamic = "get GameDataCenter/BribelixData BribelixDataCenter bribelixDynamic";
	/// <summary>
	/// The hat dock shows one hat at a time, and its children are named after the hat's prefab.
	/// </summary>
	const string Hat = "UIRoot/Bribelix/HeadParts/Equip/HatDock/";
	const string Box = "UIRoot/Camera/MessageBox/";

	static string Row(string id) { return "tap " + Grid + id; }

	// A saved game past the tutorial with the lab open and these coins; edit changes its dynamic data further.
	static void SaveWithCoins(Session s, int coins, System.Action<JToken> edit = null)
	{
		// This first run goes through Session.Run directly, so its log is not checked; it only has
		// to leave Save.txt behind on quit.
		s.Run(Flows.NewGame().Then("quit"));
		var save = JObject.Parse(File.ReadAllText(s.SaveFile));
		// Setting the tutorial progress and clearing both locks lets a continue open the lab and
		// the collection.
		save["TutorialProgress"] = 100;
		var dynamic = save["BribelixDynamicData"];
		dynamic["isResearchLocked"] = false;
		dynamic["isCollectionLocked"] = false;
		dynamic["totalCoin"] = coins;
		// The edit runs after totalCoin is set, so it may overwrite the coins. It receives the
		// dynamic data, and d.Root reaches the rest of the save.
		if (edit != null) edit(dynamic);
		File.WriteAllText(s.SaveFile, save.ToString());
	}

	/// <summary>
	/// Read after a run that ends in quit, so it shows what that run saved.
	/// </summary>
	static JToken Saved(Session s) { return JObject.Parse(File.ReadAllText(s.SaveFile))["BribelixDynamicData"]; }

	[Fact]
	public void TabListsItsGroupsWithTheirState()
	{
		using (var s = new Session())
		{
			SaveWithCoins(s, 1000, d => d["boughtShopItemID"] = new JArray("Costume_Glass_G1"));
			// GetCoins opens the IAP rows before the lab is entered; then the Crystal and Costume
			// tabs are listed, and the camera's world position is read.
			var output = s.Run(Flows.Continue.Then("tap UIRoot/Camera/TotalBodyScore/GetCoins", "wait 0.5", "show " + Grid,
				Lab, "wait 0.5", Tab + "Crystal", "wait 0.5", "show UIRoot/Shop/SubPage",
				Tab + "Costume", "wait 0.5", "show " + Grid, "get UIRoot/Camera UnityEngine.Transform position"));

			Assert.Contains(Grid + "Crystal_Mutation_G1/Name: Mutation crystal", output);
			Assert.Contains(Grid + "Crystal_Mutation_G1/Icon: Art/Icon/Icon_Crystal_Mutation", output);
			Assert.Contains(Grid + "Crystal_Mutation_G1/Buttons/Buy/Price: 100", output);
			Assert.Contains(Grid + "Crystal_Luck_G1/Buttons/Buy/Price: 50", output);
			// Only the first grade of a crystal is listed.
			Assert.DoesNotContain("Crystal_Mutation_G2", output);
			// The glass bought in the edit shows Equip rather than Buy, while the unbought crown
			// shows Buy.
			Assert.Contains(Grid + "Costume_Glass_G1/Buttons/Equip: Equip", output);
			Assert.Contains(Grid + "Costume_Crown_G1/Buttons/Buy: Buy", output);
			Assert.Contains("{\"x\":2000.0,\"y\":-2000.0,", output);
			Assert.Contains(Grid + "IAP_Gem_G1/Buttons/BuyIAP/Price: $1.99", output);
			Assert.DoesNotContain("exception:", s.Log);
		}
	}

	[Fact]
	public void BoughtItemTakesTheCoinsAndAppliesItsEffect()
	{
		using (var s = new Session())
		{
			SaveWithCoins(s, 1000);
			// Worked coins: 1000 - 100 for the mutation crystal = 900; the straw hat's 200 leaves
			// 700; the crown then leaves 200, so it costs 500. Tapping the bought hat again only
			// equips it.
			var output = s.Run(Flows.Continue.Then(Lab, "wait 0.5", Tab + "Crystal", "wait 0.5", Row("Crystal_Mutation_G1"), "wait 0.5",
				Money, Effects, "show " + Grid + "Crystal_Mutation_G1/Buttons", "show UIRoot/Bribelix/ItemDock",
				Tab + "Costume", "wait 0.5", Row("Costume_Hat_G1"), "wait 0.5", "show " + Hat,
				Row("Costume_Crown_G1"), "wait 0.5", "show " + Hat, "show " + Grid + "Costume_Hat_G1/Buttons",
				Row("Costume_Hat_G1"), "wait 0.5", "show " + Hat, Money));

			Assert.Contains(MoneyIs + "900", output);
			Assert.Contains("{\"mutationRateDicePlus\":5,", output);
			Assert.Contains(Grid + "Crystal_Mutation_G1/Buttons/Equipped: Equipped", output);
			Assert.Contains("UIRoot/Bribelix/ItemDock/Crystal/Crystal_Mutation_prefab(Clone)", output);
			// One string joined by newlines pins the order: straw hat, crown replacing it, the hat
			// row back to Equip, straw hat again, then 200 coins.
			Assert.Contains(Hat + "Hat_Straw(Clone): Hat_Straw\n" + Hat + "Hat_Crown(Clone): Hat_Crown\n"
				+ Grid + "Costume_Hat_G1/Buttons/Equip: Equip\n" + Hat + "Hat_Straw(Clone): Hat_Straw\n" + MoneyIs + "200", output);
			Assert.Contains("Remove #1: Crown", s.Log);
			// The crown, bought last, is not in the equipped list; only the crystal and the hat
			// remain, in that order.
			Assert.Equal(new[] { "Crystal_Mutation_G1", "Costume_Hat_G1" }, Saved(s)["equippedShopItemID"].ToObject<string[]>());
			Assert.DoesNotContain("exception:", s.Log);
		}
	}

	[Fact]
	public void TooFewCoinsOrNoInternetRefuseAndTakeNothing()
	{
		using (var s = new Session())
		{
			SaveWithCoins(s, 120);
			// 120 coins fall short of the hat's 200, so a two-button box offers more coins, and
			// its OK button leads to the IAP rows.
			var output = s.Run(Flows.Continue.Then(Lab, "wait 0.5", Tab + "Costume", "wait 0.5", Row("Costume_Hat_G1"), "wait 0.5",
				"show " + Box, Money, "tap " + Box + "TWO_BUTTONS/OKButton", "wait 0.5", "show " + Grid + "IAP_Gem_G1/Name", "quit"));
			Assert.Contains(Box + "TWO_BUTTONS/Message: Not enough coins for Straw hat. Get more coins?", output);
			Assert.Contains(MoneyIs + "120", output);
			Assert.Contains(Grid + "IAP_Gem_G1/Name: Bag of coins", output);
			// The refusal leaves the saved bought list empty.
			Assert.Empty(Saved(s)["boughtShopItemID"]);

			// The same session runs again from the save the first run quit with, now with INTERNET
			// off.
			s.Env["INTERNET"] = "off";
			// Both the paid row and the free-coins row are tapped. Neither the store purchase nor
			// the link may start, and the coins stay at 120.
			output = s.Run(Flows.Continue.Then("tap UIRoot/Camera/TotalBodyScore/GetCoins", "wait 0.5", Row("IAP_Gem_G1"), "wait 0.5",
				"show " + Box, "tap " + Box + "NORMAL/Button", Row("IAP_Gem_Fb_G1"), "wait 3", Money));
			Assert.Contains(Box + "NORMAL/Message: No internet connection. Please try again later.", output);
			Assert.Contains(MoneyIs + "120", output);
			Assert.DoesNotContain("GoogleIAB: purchaseProduct", s.Log);
			Assert.DoesNotContain("OpenURL", s.Log);
			Assert.DoesNotContain("exception:", s.Log);
		}
	}

	[Fact]
	public void RentalExpiresAlsoAcrossARestart()
	{
		using (var s = new Session())
		{
			SaveWithCoins(s, 1000);
			// Renting the luck crystal for 50 leaves 950, and after 62 s the rental has expired.
			// It is rented again 40 s before the quit, and the next run's 25 s wait outlasts what
			// remains of it.
			var output = s.Run(Flows.Continue.Then(Lab, "wait 0.5", Tab + "Crystal", "wait 0.5", Row("Crystal_Luck_G1"), "wait 0.5",
				Dynamic, Effects, "wait 62", Dynamic, Effects, "show " + Grid + "Crystal_Luck_G1/Buttons",
				Row("Crystal_Luck_G1"), "wait 40", "quit"));
			var lines = output.Split('\n');
			Assert.Contains("\"rentingShopItemID\":[\"Crystal_Luck_G1\"]", lines[0]);
			Assert.Contains("\"totalCoin\":950,", lines[0]);
			Assert.StartsWith("{\"mutationRateDicePlus\":20,", lines[1]);
			Assert.Contains("\"rentingShopItemID\":[]", lines[2]);
			Assert.StartsWith("{\"mutationRateDicePlus\":0,", lines[3]);
			// After expiry the row offers Buy again.
			Assert.Contains(Grid + "Crystal_Luck_G1/Buttons/Buy: Buy", output);
			Assert.Contains("OnItemExpire: Crystal_Luck_G1", s.Log);

			// Rented again with 20 s left at the quit: after the continue it is still held with its effect, and gone 25 s later.
			lines = s.Run(Flows.Continue.Then(Dynamic, Effects, "wait 25", Dynamic, Effects)).Split('\n');
			Assert.Contains("\"rentingShopItemID\":[\"Crystal_Luck_G1\"]", lines[0]);
			Assert.StartsWith("{\"mutationRateDicePlus\":20,", lines[1]);
			Assert.Contains("\"rentingShopItemID\":[]", lines[2]);
			Assert.StartsWith("{\"mutationRateDicePlus\":0,", lines[3]);
			Assert.DoesNotContain("exception:", s.Log);
		}
	}

	[Fact]
	public void RowSetAgainShowsTheButtonOfItsNewState()
	{
		using (var s = new Session())
		{
			// The row's state is set directly through SetButtonInfo with a state name, without any
			// purchase.
			const string Set = "call " + Grid + "Crystal_Mutation_G1 ShopListButton SetButtonInfo Crystal_Mutation_G1 ";
			SaveWithCoins(s, 1000);
			var output = s.Run(Flows.Continue.Then(Lab, "wait 0.5", Tab + "Crystal", "wait 0.5",
				Set + "EQUIPPED", "show " + Grid + "Crystal_Mutation_G1/Buttons", Set + "BUY", "show " + Grid + "Crystal_Mutation_G1/Buttons"));
			// The whole printed output must be exactly these three lines, so the Equipped state
			// shows no Price line while Buy shows the price.
			Assert.Equal(new[] { Grid + "Crystal_Mutation_G1/Buttons/Equipped: Equipped", Grid + "Crystal_Mutation_G1/Buttons/Buy: Buy",
				Grid + "Crystal_Mutation_G1/Buttons/Buy/Price: 100" }, Flows.Lines(output));
			Assert.DoesNotContain("exception:", s.Log);
		}
	}

	[Fact]
	public void EquippedItemsComeBackAfterAContinue()
	{
		using (var s = new Session())
		{
			SaveWithCoins(s, 1000);
			// The first run buys and equips the mutation crystal (100) and the straw hat (200),
			// then quits: 1000 - 300 = 700.
			s.Run(Flows.Continue.Then(Lab, "wait 0.5", Tab + "Crystal", "wait 0.5", Row("Crystal_Mutation_G1"), "wait 0.5",
				Tab + "Costume", "wait 0.5", Row("Costume_Hat_G1"), "wait 0.5", "quit"));
			// The second run only continues and reads: the effect, the hat, both dock prefabs and
			// the coins must all come back from the save.
			var output = s.Run(Flows.Continue.Then(Effects, "show " + Hat, "show UIRoot/Bribelix/ItemDock", Money,
				Lab, "wait 0.5", Tab + "Crystal", "wait 0.5", "show " + Grid + "Crystal_Mutation_G1/Buttons"));

			Assert.Contains("{\"mutationRateDicePlus\":5,", output);
			Assert.Contains(Hat + "Hat_Straw(Clone): Hat_Straw", output);
			Assert.Contains("ItemDock/Crystal/Crystal_Mutation_prefab(Clone)", output);
			Assert.Contains("ItemDock/Costume/Costume_Hat_prefab(Clone)", output);
			Assert.Contains(MoneyIs + "700", output);
			Assert.Contains(Grid + "Crystal_Mutation_G1/Buttons/Equipped: Equipped", output);
			Assert.DoesNotContain("exception:", s.Log);
		}
	}

	[Fact]
	public void ChargeIapTapStaysUnpaid()
	{
		using (var s = new Session())
		{
			SaveWithCoins(s, 100);
			// With 100 coins, the IAP row starts a store purchase that fails as cancelled; calling
			// OnPurchaseSucceeded directly then credits the pack.
			var output = s.Run(Flows.Continue.Then(Lab, "wait 0.5", Tab + "IAP", "wait 0.5", Row("IAP_Gem_G1"), "wait 0.5", Money,
				"call IAPManager IAPManager OnPurchaseSucceeded {\"productId\":\"coin_pack_500\"}", "wait 0.5", Money, "show " + Box));

			Assert.Contains("GoogleIAB: purchaseProduct coin_pack_500", s.Log);
			Assert.Contains("OnPurchaseFailed: User canceled.", s.Log);
			// Worked: 100 before, then 100 + 500 = 600 after the success.
			Assert.Contains(MoneyIs + "100\n" + MoneyIs + "600", output);
			Assert.Contains(Box + "NORMAL/Message: Thank you! Your coins have arrived.", output);
			Assert.DoesNotContain("exception:", s.Log);
		}
	}

	[Fact]
	public void FreeCoinRewardPaysOnce()
	{
		using (var s = new Session())
		{
			SaveWithCoins(s, 0);
			// The like row's reward is read at 1 s and at 2.5 s. The video row is then tapped
			// twice, with a box closed in between.
			var output = s.Run(Flows.Continue.Then(Lab, "wait 0.5", Tab + "IAP", "wait 0.5",
				Row("IAP_Gem_Fb_G1"), "wait 1", Money, "wait 1.5", Money, "tap " + Box + "NORMAL/Button", "show " + Grid,
				Row("IAP_Gem_Ad_G1"), "wait 2", Money, "tap " + Box + "NORMAL/Button", "show " + Grid + "IAP_Gem_Ad_G1/Buttons",
				Row("IAP_Gem_Ad_G1"), "wait 2", Money, "show " + Box, "quit"));

			Assert.Contains("Application: OpenURL https://www.facebook.com/", s.Log);
			// 0 at 1 s and 100 at 2.5 s, so the like reward arrives between the two reads.
			Assert.Contains(MoneyIs + "0\n" + MoneyIs + "100\n", output);
			// No line names the like row afterwards, so the row disappears once paid.
			Assert.DoesNotContain("IAP_Gem_Fb_G1", output);
			// The first video adds 30 (100 → 130); the second tap only shows the cooldown and pays
			// nothing.
			Assert.Contains(MoneyIs + "130\n" + Grid + "IAP_Gem_Ad_G1/Buttons/WaitCD: Come back tomorrow\n" + MoneyIs + "130", output);
			Assert.Contains(Box + "NORMAL/Message: Come back tomorrow for another video reward.", output);
			// The like is saved, so it persists past the quit.
			Assert.True((bool)Saved(s)["isFBLiked"]);
			Assert.DoesNotContain("exception:", s.Log);
		}
	}

	[Fact]
	public void VideoRowTappedTwicePaysOneVideoOnce()
	{
		using (var s = new Session())
		{
			SaveWithCoins(s, 0);
			// Two taps with no wait between them still pay a single 30.
			var output = s.Run(Flows.Continue.Then(Lab, "wait 0.5", Tab + "IAP", "wait 0.5", Row("IAP_Gem_Ad_G1"), Row("IAP_Gem_Ad_G1"), "wait 3", Money));
			Assert.Contains(MoneyIs + "30", output);
			Assert.DoesNotContain("exception:", s.Log);
		}
	}

	[Fact]
	public void BadgesCountTheAffordableItems()
	{
		using (var s = new Session())
		{
			const string Tabs = "UIRoot/Shop/MainPage/";
			// Starts with 160 coins, with the luck crystal and the straw hat marked new.
			SaveWithCoins(s, 160, d => d["newShopItemID"] = new JArray("Crystal_Luck_G1", "Costume_Hat_G1"));
			var output = s.Run(Flows.Continue.Then(Lab, "wait 0.5", "show UIRoot/Camera/BottomMenu", "show " + Tabs,
				Tab + "Crystal", "wait 0.5", "show " + Grid + "Crystal_Mutation_G1/NewItem", Row("Crystal_Luck_G1"), "wait 0.5",
				"show UIRoot/Camera/BottomMenu", "show " + Tabs));
			// Splitting at the grid path separates the tab badges printed before the Crystal grid
			// from those printed after the last grid line.
			var parts = output.Split(Grid);

			// Worked: the Crystal, ProgPack and Necklace badges, 2 + 1 + 1, add up to the lab's 4.
			// The crystals cost 100 and 50, within the 160 coins, while the 200-coin hat leaves
			// the Costume tab without a badge.
			Assert.Contains("UIGeneralMain_Research/NewItemHint/Number: 4", parts[0]);
			Assert.Contains(Tabs + "ProgPack/NewItemHint/Number: 1\n", parts[0]);
			Assert.Contains(Tabs + "Crystal/NewItemHint/Number: 2\n", parts[0]);
			Assert.Contains(Tabs + "Necklace/NewItemHint/Number: 1\n", parts[0]);
			Assert.DoesNotContain(Tabs + "Costume/NewItemHint", parts[0]);
			Assert.Contains("Crystal_Mutation_G1/NewItem/Crystal: Shop_NewItem_Crystal", output);
			var after = parts[parts.Length - 1];
			// Buying the luck crystal leaves 160 - 50 = 110. The Crystal badge drops to 1, the
			// Necklace badge goes, and the lab's total falls to 2.
			Assert.Contains("UIGeneralMain_Research/NewItemHint/Number: 2", after);
			Assert.Contains(Tabs + "Crystal/NewItemHint/Number: 1\n", after);
			Assert.DoesNotContain(Tabs + "Necklace/NewItemHint", after);
			// The hat, still unbought, keeps the Costume tab's new mark, while the Crystal tab's
			// mark goes once the luck crystal is bought.
			Assert.Contains(Tabs + "Costume/NewItem/Root/Mark: Shop_NewItem", after);
			Assert.DoesNotContain(Tabs + "Crystal/NewItem/Root/Mark", after);
			Assert.DoesNotContain("exception:", s.Log);
		}
	}

	[Fact]
	public void TitleChangeMarksTheItemsItUnlocksAsNewUntilBought()
	{
		using (var s = new Session())
		{
			const string Mark = "UIRoot/Shop/MainPage/Costume/NewItem/Root/Mark";
			// d.Root writes the Collection at the save's top level, outside the dynamic data.
			SaveWithCoins(s, 1000, d => d.Root["Collection"] = new JArray("Body_Common01_Bribelix", "Body_Common02_Bad", "Body_Common03_Dead"));
			// One segment is grown and 6 s pass before the lab opens. Then the mark is read, then
			// the crown row's isNew; the crown is bought and the mark read again.
			var output = s.Run(Flows.Continue.Then("call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence 1", "wait 6",
				Lab, "wait 0.5", "show " + Mark, Tab + "Costume", "wait 0.5", "get " + Grid + "Costume_Crown_G1 ShopListButton isNew",
				Row("Costume_Crown_G1"), "wait 0.5", Lab, "wait 0.5", "show " + Mark, "quit"));

			// Only two lines are printed in all, the mark and isNew, so the second show of the
			// mark prints nothing once the crown is bought.
			Assert.Equal(new[] { Mark + ": Shop_NewItem", "true" }, Flows.Lines(output));
			// Buying removes the item from the saved new list.
			Assert.Empty(Saved(s)["newShopItemID"]);
			Assert.DoesNotContain("exception:", s.Log);
		}
	}

	[Fact]
	public void DragOnALabRowScrollsTheListAndBuysNothing()
	{
		using (var s = new Session())
		{
			const string Item = Grid + "Crystal_Mutation_G1";
			SaveWithCoins(s, 1000);
			// A press, a drag of 0, -120 and a release on the row must scroll the grid rather than
			// buy.
			var output = s.Run(Flows.Continue.Then(Lab, "wait 0.5", Tab + "Crystal", "wait 0.5",
				"press " + Item, "drag " + Item + " 0 -120", "release " + Item, "wait 0.5",
				"get UIRoot/Shop/SubPage/ScrollView/Grid UnityEngine.Transform localPosition", Money, "tap " + Item, "wait 0.5", Money));

			Assert.Contains("{\"x\":0.0,\"y\":-120.0,\"z\":0.0,", output);
			// EndsWith pins the order: the coins are still 1000 after the drag and drop to 900
			// only after the real tap.
			Assert.EndsWith("}\n" + MoneyIs + "1000\n" + MoneyIs + "900\n", output);
			Assert.DoesNotContain("exception:", s.Log);
		}
	}

	[Fact]
	public void DragOnALegacyRowScrollsItsListInsteadOfPressingIt()
	{
		using (var s = new Session())
		{
			const string Item = "UIRoot/LegacyShop/ItemList/Grid/2ITEM_LENGTH_UP_1";
			const string Detail = "show UIRoot/Camera/ShopItemDetailBox/BG/Name";
			// The row is dragged twice, by (10, -80) and (30, -20), and the detail box is shown
			// before and after a tap.
			var output = s.Run(Flows.NewGame().Then("press " + Item, "drag " + Item + " 10 -80", "drag " + Item + " 30 -20",
				"release " + Item, "get UIRoot/LegacyShop/ItemList/Grid UnityEngine.Transform localPosition", Detail,
				"tap " + Item, Detail));

			// The y offsets add up, -80 + -20 = -100, while x stays 0 although the drags moved 40
			// sideways.
			Assert.Contains("{\"x\":0.0,\"y\":-100.0,\"z\":0.0,", output);
			// Only one name line ends the output, so the drag opened no detail box and the tap
			// did.
			Assert.EndsWith("}\nUIRoot/Camera/ShopItemDetailBox/BG/Name: More soil\n", output);
			Assert.DoesNotContain("exception:", s.Log);
		}
	}
}
