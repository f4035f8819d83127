using System;

[Serializable]
public class NewShopData {
	public enum EShopCategory {
		FoodPack,
		Crystal,
		Necklace,
		Other,
		Costume,
		ProgPack,
		IAP,
		None
	}

	public string id;
	public string Category;
	public int Group;				//Identify different sets within a category
	public int Grade;				//Identify grade of level within a set (ordering)
	public int UnlockTitle;
	public int Coin;				//the price in coin currency, stands as long as game is still single currency
	public int iap;
	public int NoCoin;

	private EShopCategory _category;

	public EShopCategory GetShopCategory() {
		// This comparison is case-sensitive while the parse below is not, so a lowercase Category
		// is reparsed on every call.
		if (Category != null && string.Compare(Category, _category.ToString()) == 0) {
			return _category;
		}

		EShopCategory category = EShopCategory.None;

		if (Category != null && Category.Length > 0) {
			// Enum.Parse throws on an unknown category name.
			category = (EShopCategory)Enum.Parse(typeof(EShopCategory), Category, true);
			_category = category;
		}

		return category;
	}
}
