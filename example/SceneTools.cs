// The parts that only the editor tools and test helpers reach: the receipt-style cut result (CutResult, with its
// CutResultInfo, CutResultTotal and CutResultPriceGrid children), which CutResultTest and CutResultPriceGridTest drive.
using UnityEngine;

public static partial class SceneBuilder
{
	static void BuildTools()
	{
		// UIRoot/Camera/CutResult: the cut bodies under Body, the receipt (Info), the totals (Total) and the head and
		// tail that frame the highlighted body (HeadAndTail).
		const string cut = "UIRoot/Camera/CutResult";
		var cutResult = Add<CutResult>(cut);
		Obj(cut + "/Body");

		// The receipt: its label block slides in (tween group 0) and out (group 1); the price lines are a grid.
		Add<UIPanel>(cut + "/Info").sortingOrder = 20;
		Add<CutResultInfo>(cut + "/Info");
		const string label = cut + "/Info/InfoLabel";
		Add<UIPlayTween>(label);
		Tween<TweenPosition>(label).from = new Vector3(-Screen.width, 0, 0);
		var moveOut = Tween<TweenPosition>(label);
		moveOut.to = new Vector3(-Screen.width, 0, 0);
		moveOut.tweenGroup = 1;
		Label(label + "/BodyName");
		Label(label + "/TotalPrice");
		Add<UI2DSprite>(label + "/TotalPrice/MoneyIcon").sprite2D = Blank("Coin", 30, 30);
		Label(label + "/ComboText/ComboNumber");
		Label(label + "/ComboText/ComboRatio");
		Add<UIPanel>(label + "/PriceGridPanel");
		PriceGrid(label + "/PriceGridPanel/Grid");

		// The totals: the panel slides in with ShowResult and out with Hide, whose end hides it.
		var total = Add<CutResultTotal>(cut + "/Total");
		Add<UIPanel>(cut + "/Total").sortingOrder = 30;
		const string totalRoot = cut + "/Total/Total";
		var slide = Tween<TweenPosition>(totalRoot);
		slide.from = new Vector3(0, -Screen.height, 0);
		slide.onFinished.Add(new EventDelegate(total, "HideAfterTween"));
		Label(totalRoot + "/TitleLabel");
		Add<UIPanel>(totalRoot + "/TotalResultGridPanel");
		PriceGrid(totalRoot + "/TotalResultGridPanel/Grid");
		foreach (var line in new[] { "Length", "Money" })
		{
			Label(totalRoot + "/" + line + "/Number");
			Label(totalRoot + "/" + line + "/NewRecord", "New Record!");
		}
		Button(totalRoot + "/CollectionButton", cutResult, "LinkToCollections");
		Obj(totalRoot).SetActive(false);

		// The head and the tail that pop in around the highlighted body.
		Add<UIPanel>(cut + "/HeadAndTail");
		Add<UIPlayTween>(cut + "/HeadAndTail").includeChildren = true;
		foreach (var part in new[] { "Head", "Tail" })
		{
			Add<SpriteRenderer>(cut + "/HeadAndTail/" + part).sprite = Blank("CutResult" + part, 200, 100);
			Tween<TweenScale>(cut + "/HeadAndTail/" + part).from = Vector3.zero;
		}
		Inactive(cut + "/HeadAndTail");
	}

	// A receipt's price lines (CutResultPriceGrid): cells 001..003, each with its Price and Name, hidden until appended.
	static void PriceGrid(string path)
	{
		var grid = Add<UIGrid>(path);
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.cellHeight = 40f;
		Add<CutResultPriceGrid>(path);
		for (int i = 1; i <= 3; i++)
		{
			string cell = path + "/" + i.ToString("000");
			Label(cell + "/Price");
			Label(cell + "/Name");
			Inactive(cell);
		}
	}
}
