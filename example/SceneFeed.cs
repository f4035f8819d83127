// The feeding loop's part of the scene: the food prefabs that FoodPoolController loads (a picture, and a trigger box
// that meets the head's mouth and hit box), and the pictures of the head's hints that the loop raises.
using Newtonsoft.Json.Linq;
using UnityEngine;

public static partial class SceneBuilder
{
	static void BuildFeed()
	{
		// One prefab per food picture ("Art/FoodSet/<img>"); the pool adds the Rigidbody.
		foreach (var row in JArray.Parse(DataLoader.ReadSheet("Food")))
		{
			string img = (string)row["img"];
			Prefab(FoodPoolController.FOOD_PREFAB_PATH + img, p =>
			{
				p.AddComponent<SpriteRenderer>().sprite = Blank(img, 40, 40);
				var box = p.AddComponent<BoxCollider>();
				box.isTrigger = true;
				box.size = new Vector3(40, 40, 0);
			});
		}
		// The pool's plain fly ("Food/Prefab/FlyBase"), which GetFly hands out.
		Prefab(FoodPoolController.FLY_PREFAB_PATH + FoodPoolController.DEFAULT_FOOD_TYPE, p => { });

		// The length cap and the better-food hints over the head (HeadHint shows and hides these children).
		const string hint = "UIRoot/Bribelix/HeadParts/Hint/";
		Add<UI2DSprite>(hint + "CAP/Sprite").sprite2D = Blank("Hint_Cap", 120, 60);
		Add<UI2DSprite>(hint + "NEED_NEW_FOOD/Sprite").sprite2D = Blank("Hint_NeedNewFood", 120, 60);
	}
}
