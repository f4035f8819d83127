/*
 * Builds and holds the game's static data centers, one component per data type, and exposes them
 * through read-only properties on a static instance. Awake stores the first instance and then runs
 * Initialize, which resolves each center in turn with CheckDataObj. For each name, CheckDataObj
 * looks for a child object of that name. If none exists and prefab loading is on, it instantiates
 * the prefab under DATA_PREFAB_PATH and parents it here. It then takes the component from that
 * child, or adds one to this object when the child lacks it. Other scripts read the centers as
 * GameDataCenter.Instance.XxxData.
 */
using UnityEngine;

public class GameDataCenter : MonoBehaviour {
	public static string DATA_PREFAB_PATH = "Data/";

	/// <summary>
	/// When false, a center whose child object is missing is left unresolved instead of being
	/// loaded from a prefab.
	/// </summary>
	public bool isLoadFromPrefab = false;		//wither this is an in-game instantiated or data loaded from prefabs

	//data script parent object
	static GameDataCenter _instance;
	public static GameDataCenter Instance {
		get { return _instance; }
	}
	FeedDataCenter _foodDataCenter;
	public FeedDataCenter FeedData {
		get { return _foodDataCenter; }
	}
	BodyDataCenter _bodyDataCenter;
	public BodyDataCenter BodyData {
		get { return _bodyDataCenter; }
	}
	FeedPackDataCenter _feedPackDataCenter;
	public FeedPackDataCenter FeedPackData {
		get { return _feedPackDataCenter; }
	}
	BribelixDataCenter _bribelixDataCenter;
	public BribelixDataCenter BribelixData {
		get { return _bribelixDataCenter; }
	}
	ShopDataCenter _shopDataCenter;
	public ShopDataCenter ShopData {
		get { return _shopDataCenter; }
	}
	EnvironmentDataCenter _environmentDataCenter;
	public EnvironmentDataCenter EnvironmentData {
		get { return _environmentDataCenter; }
	}
	SoilDataCenter _soilDataCenter;
	public SoilDataCenter SoilData {
		get { return _soilDataCenter; }
	}

	TreasureDataCenter _treasureDataCenter;
	public TreasureDataCenter TreasureData {
		get { return _treasureDataCenter; }
	}

	MoldDataCenter _moldDataCenter;
	public MoldDataCenter MoldData {
		get { return _moldDataCenter; }
	}

	NewShopDataCenter _newShopDataCenter;
	public NewShopDataCenter NewShopData {
		get { return _newShopDataCenter; }
	}

	ItemDataCenter _commonItemDataCenter;
	public ItemDataCenter CommonItemData {
		get { return _commonItemDataCenter; }
	}

	TitleDataCenter _titleDataCenter;
	public TitleDataCenter TitleData {
		get { return _titleDataCenter; }
	}

	FoodPackProgressionDataCenter _foodPackLevelDataCenter;
	public FoodPackProgressionDataCenter FoodPackLevelData {
		get { return _foodPackLevelDataCenter; }
	}

	FoodpackPatternDataCenter _foodpackPatternDataCenter;
	public FoodpackPatternDataCenter FoodPackLevelPattern {
		get { return _foodpackPatternDataCenter; }
	}

	TutorialDataCenter _tutorialDataCenter;
	public TutorialDataCenter TutorialData {
		get { return _tutorialDataCenter; }
	}

	// Use this for initialization
	void Awake() {
		// Only the first instance becomes the static one, but every instance still runs Initialize
		// on its own children.
		if (_instance == null) {
			_instance = this;
		}

		// Runs in Awake, so the center references are filled before any Start method reads them
		// through Instance.
		Initialize();
	}
	
	void Start () {
	}

	void Initialize() {
		CheckDataObj<FeedDataCenter>("FoodData", ref _foodDataCenter);
		CheckDataObj<BodyDataCenter>("BodyData", ref _bodyDataCenter);
		CheckDataObj<FeedPackDataCenter>("FoodPackData", ref _feedPackDataCenter);
		CheckDataObj<BribelixDataCenter>("BribelixData", ref _bribelixDataCenter);
		CheckDataObj<ShopDataCenter>("ShopData", ref _shopDataCenter);
		CheckDataObj<EnvironmentDataCenter>("EnvironmentData", ref _environmentDataCenter);
		CheckDataObj<SoilDataCenter>("SoilData", ref _soilDataCenter);
		CheckDataObj<TreasureDataCenter>("TreasureData", ref _treasureDataCenter);
		CheckDataObj<MoldDataCenter>("MoldData", ref _moldDataCenter);
		CheckDataObj<NewShopDataCenter>("NewShopData", ref _newShopDataCenter);
		CheckDataObj<ItemDataCenter>("ItemData", ref _commonItemDataCenter);
		CheckDataObj<TitleDataCenter>("TitleData", ref _titleDataCenter);
		CheckDataObj<FoodPackProgressionDataCenter>("FoodPackProgressionData", ref _foodPackLevelDataCenter);
		CheckDataObj<FoodpackPatternDataCenter>("FoodPackPatternData", ref _foodpackPatternDataCenter);
		CheckDataObj<TutorialDataCenter>("TutorialData", ref _tutorialDataCenter);
	}

	/// <summary>
	/// The dataName doubles as the child object's name and the prefab's resource name, and
	/// targetCenter receives the resolved component.
	/// </summary>
	void CheckDataObj<T>(string dataName, ref T targetCenter) where T : Component {
		Transform dataContTrans = null;			//the container gameobject, prefab or otherwise
		dataContTrans = this.transform.FindChild(dataName);
		if (dataContTrans == null) {
			//loose ready made field, nothing else to be done
			if (!isLoadFromPrefab) {
				// Returns without touching targetCenter, so on the first call the reference stays
				// null and no component is added to this object either.
				return;
			}

			//or load and instatiate from a pre-made prefab
			GameObject instance = Instantiate(Resources.Load(DATA_PREFAB_PATH+dataName)) as GameObject;
			// Renames the clone to dataName, dropping Unity's "(Clone)" suffix, so a later
			// FindChild with the same name finds it.
			instance.name = dataName;
			instance.transform.parent = this.transform;
			instance.transform.localPosition = Vector3.zero;
			instance.AddComponent<T>();

			dataContTrans = instance.transform;
		}
		// GetComponent returns the first T on the object, so a component already on the prefab
		// takes precedence over the one just added.
		targetCenter = dataContTrans.gameObject.GetComponent<T>();

		if (targetCenter == null) {		//if single data field not found, add directly on parent object
			// Reached only when a child was found or loaded but holds no T, and the new component
			// then sits on this object itself.
			targetCenter = this.gameObject.AddComponent<T>();
		}
	}
}
