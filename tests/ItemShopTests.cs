// The legacy item shop: LENGTH_UP bought at the cap, SLOT_UP, the shop grid and its count, the food-pack list, and the
// refusal with too few coins.
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Each test runs a command script in a fresh Session and checks the printed lines in order. A show
/// prints "path: text" for each label under the path. A get prints a bare JSON value.
/// </summary>
public class ItemShopTests
{
	/// <summary>
	/// Item names such as "2ITEM_SLOT_UP_1" are appended to this prefix. A show of the bare prefix
	/// prints the price label of each item still listed.
	/// </summary>
	const string Grid = "UIRoot/LegacyShop/ItemList/Grid/";
	const string Packs = "UIRoot/LegacyShop/FoodPackList/Grid/";
	const string OK = "tap UIRoot/Camera/ShopItemDetailBox/BG/OK";
	const string Result = "show UIRoot/Camera/MessageBox/NORMAL/Message";
	const string Count = "show UIRoot/Camera/HUD/EnterShopButton/ItemCountLabel";
	const string Money = "show UIRoot/Camera/HUD/MoneyLabel";
	/// <summary>
	/// Its output line is a JSON object whose "data" field holds the dynamic save fields; read it
	/// through Data.
	/// </summary>
	const string Dynamic = "get GameDataCenter/BribelixData BribelixDataCenter bribelixDynamic";
	/// <summary>
	/// Prints "true" or "false", which the tests compare as strings.
	/// </summary>
	const string Cap = "get UIRoot/Bribelix/HeadParts HeadController IsCapReached";
	const string Ground = "get UIRoot/Ground GroundController GroundCount";
	// Two segments of length 1 reach the saved cap of 2 (SaveWith).
	const string GrowToCap = "call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence 2";
	/// <summary>
	/// In these tests the tap opens the detail box of the length item, so the next OK buys it.
	/// </summary>
	const string CapHint = "tap UIRoot/Ground/UndergroundCapHint";

	// A saved game past the tutorial with these coins and a length cap of 2, then continued.
	static string[] SaveWith(Session s, int coins)
	{
		// The new game is quit first so the save file exists before it is edited.
		s.Run(Flows.NewGame().Then("quit"));
		var save = JObject.Parse(File.ReadAllText(s.SaveFile));
		save["TutorialProgress"] = 100;
		save["BribelixDynamicData"]["totalCoin"] = coins;
		// With a cap of 2, GrowToCap is enough to reach the cap.
		save["BribelixDynamicData"]["maxBodyLength"] = 2;
		File.WriteAllText(s.SaveFile, save.ToString());
		// The edited file is already written, so the returned Continue script loads it; callers
		// append their own commands with Then.
		return Flows.Continue;
	}

	/// <summary>
	/// Parses one get line and returns its "data" field; a line that is not JSON throws.
	/// </summary>
	static JToken Data(string line) { return JObject.Parse(line)["data"]; }

	[Fact]
	public void LengthBoughtAtTheCapRaisesTheMaxClearsTheCapAndExtendsTheGround()
	{
		using (var s = new Session())
		{
			// Trace: 500 coins, the length item costs 200, so the money label goes from 500 to
			// 300.
			var o = Flows.Lines(s.Run(SaveWith(s, 500).Then(GrowToCap, "wait 1", Cap, Ground, Money, CapHint,
				"show UIRoot/Camera/ShopItemDetailBox/BG/Name", OK, Result, Money, Dynamic, Cap, Ground, "show UIRoot/Camera/HUD/Warning/Label")));
			Assert.Equal(new[] { "true", "51", "UIRoot/Camera/HUD/MoneyLabel: 500", "UIRoot/Camera/ShopItemDetailBox/BG/Name: More soil",
				"UIRoot/Camera/MessageBox/NORMAL/Message: PAY_COIN", "UIRoot/Camera/HUD/MoneyLabel: 300" }, o.Take(6));
			// The buy raises maxBodyLength from the saved 2 to 7.
			Assert.Equal(7, (int)Data(o[6])["maxBodyLength"]);
			// After the buy the cap no longer holds, the ground count goes from 51 to 61, and the
			// warning invites more growth.
			Assert.Equal(new[] { "false", "61", "UIRoot/Camera/HUD/Warning/Label: Can be longer now!" }, o.Skip(7));
			Flows.NoException(s);
		}
	}

	[Fact]
	public void SlotUpRaisesMaxGrowingBodyAndOpensAFullStomach()
	{
		using (var s = new Session())
		{
			const string full = "get UIRoot/Bribelix/HeadParts HeadController IsStomachFull";
			// Three growing segments fill the new game's stomach. SLOT_UP_1 then raises
			// maxGrowingBody to 4, so the label reads 3/4 and the stomach is no longer full.
			var o = Flows.Lines(s.Run(Flows.NewGame().Then("call UIRoot/Bribelix/BodyParts BodyController GrowBodySequence 3", "wait 1", full,
				"tap " + Grid + "2ITEM_SLOT_UP_1", OK, Result, Dynamic, full, "show UIRoot/Camera/HUD/SlotLabel")));
			Assert.Equal(new[] { "true", "UIRoot/Camera/MessageBox/NORMAL/Message: PAY_COIN" }, o.Take(2));
			Assert.Equal(4, (int)Data(o[2])["maxGrowingBody"]);
			Assert.Equal(new[] { "false", "UIRoot/Camera/HUD/SlotLabel: 3/4" }, o.Skip(3));
			Flows.NoException(s);
		}
	}

	[Fact]
	public void GridCountFollowsABuyThatClosesAnItem()
	{
		using (var s = new Session())
		{
			const string rows = "show " + Grid;
			// SLOT_UP_1 closes itself and opens SLOT_UP_2, which closes itself and opens nothing (data/ShopDataCenter.json).
			var o = Flows.Lines(s.Run(SaveWith(s, 600).Then(Count, "tap " + Grid + "2ITEM_SLOT_UP_1", OK, rows, Count,
				"tap " + Grid + "2ITEM_SLOT_UP_2", OK, rows, Count)));
			// Only the last six lines are checked, past any output of the Continue script. Trace:
			// 600 − 100 leaves 500, which covers both 200 and 300, so the count stays 2. After 500
			// − 300 only the 200 item is left and affordable, so the count is 1.
			Assert.Equal(new[]
			{
				"UIRoot/Camera/HUD/EnterShopButton/ItemCountLabel: 2",
				Grid + "2ITEM_LENGTH_UP_1/CoinPriceLabel: 200", Grid + "2ITEM_SLOT_UP_2/CoinPriceLabel: 300",
				"UIRoot/Camera/HUD/EnterShopButton/ItemCountLabel: 2",
				Grid + "2ITEM_LENGTH_UP_1/CoinPriceLabel: 200",
				"UIRoot/Camera/HUD/EnterShopButton/ItemCountLabel: 1",
			}, o.Skip(o.Length - 6));
			Flows.NoException(s);
		}
	}

	[Fact]
	public void FoodPackEquippedFromTheListSwitchesTheSpawnersFoods()
	{
		using (var s = new Session())
		{
			// A new game buys the fruit pack. Its 100 price, shown in the next test, leaves
			// totalCoin at 0.
			var o = Flows.Lines(s.Run(Flows.NewGame().Then("tap " + Packs + "1FOODPACK_Pack_Fruit", "show UIRoot/Camera/ShopItemDetailBox/BG/Name", OK,
				Result, "show " + Packs, Dynamic, "get UIRoot/Bribelix/HeadParts HeadController FeedEatenCountDict")));
			Assert.Equal(new[] { "UIRoot/Camera/ShopItemDetailBox/BG/Name: Fruit pack", "UIRoot/Camera/MessageBox/NORMAL/Message: PAY_COIN" }, o.Take(2));
			Assert.Contains(Packs + "1FOODPACK_Pack_Fruit/CoinPriceLabel: EQUIPPED", o);
			Assert.DoesNotContain(Packs + "1FOODPACK_Pack_Basic/CoinPriceLabel: EQUIPPED", o);
			// The second-to-last line is the Dynamic output; the last is the eaten-count
			// dictionary.
			var data = Data(o[o.Length - 2]);
			Assert.Equal("Pack_Fruit", (string)data["currentFeedPackID"]);
			Assert.Equal(0, (int)data["totalCoin"]);
			// After the switch the eaten-count dictionary holds a Food_Ruby entry at zero.
			Assert.Contains("\"Food_Ruby\":0", o[o.Length - 1]);
			Assert.Contains("Buy foodpack success: Pack_Fruit", s.Log);
			Flows.NoException(s);
		}
	}

	[Fact]
	public void FoodPackBoxShowsThePacksPriceAndABuyAgainAddsNoSecondPack()
	{
		using (var s = new Session())
		{
			// The length item's box is opened and cancelled first, so the price line must come
			// from the pack and not from the earlier item. The pack is then bought twice.
			var o = Flows.Lines(s.Run(Flows.NewGame().Then("tap " + Grid + "2ITEM_LENGTH_UP_1", "tap UIRoot/Camera/ShopItemDetailBox/BG/Cancel",
				"tap " + Packs + "1FOODPACK_Pack_Fruit", "show UIRoot/Camera/ShopItemDetailBox/BG/Price", OK, "tap " + Packs + "1FOODPACK_Pack_Fruit", OK, Dynamic)));
			// Taps print nothing, so the Price show is the first output line.
			Assert.Equal("UIRoot/Camera/ShopItemDetailBox/BG/Price: 100", o[0]);
			// The second buy leaves a single entry in boughtShopItemID.
			Assert.Equal(new[] { "Pack_Fruit" }, Data(o[1])["boughtShopItemID"].ToObject<string[]>());
			Flows.NoException(s);
		}
	}

	[Fact]
	public void TooFewCoinsChangeNothingAndCountOnlyWhatTheyBuy()
	{
		using (var s = new Session())
		{
			// 150 coins cover only SLOT_UP_1, so the count is 1. The length item opened by CapHint
			// costs 200, and its buy is refused.
			var o = Flows.Lines(s.Run(SaveWith(s, 150).Then(Count, GrowToCap, "wait 1", CapHint, OK, Result, "show UIRoot/Camera/HUD/Warning/Label",
				Money, Dynamic, Cap, Ground)));
			// Of SLOT_UP_1 (100) and LENGTH_UP_1 (200), 150 coins buy one.
			Assert.Equal(new[] { "UIRoot/Camera/HUD/EnterShopButton/ItemCountLabel: 1",
				"UIRoot/Camera/MessageBox/NORMAL/Message: FAILED_INSUFFICIENT_MONEY", "UIRoot/Camera/HUD/Warning/Label: Need more coin/gem!",
				"UIRoot/Camera/HUD/MoneyLabel: 150" }, o.Take(4));
			// A refused buy leaves the saved cap at 2.
			Assert.Equal(2, (int)Data(o[4])["maxBodyLength"]);
			// The cap still holds and the ground stays at 51.
			Assert.Equal(new[] { "true", "51" }, o.Skip(5));
			Flows.NoException(s);
		}
	}
}
