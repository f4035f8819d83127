/*
 * Builds a vertical stack of soil pieces under this object, each cloned from one base prefab and
 * placed directly below the previous one, and grows CameraBound's height by each added piece's
 * sprite height. PutGroundWithLevelData and PutGroundWithEnvironmentID lay out whole stacks, while
 * ExtendGround and bought LENGTH_UP items append to it; these methods then move the stone below
 * the bottom piece. Pieces come in pairs per body length unit: cut lines sit at odd list indices,
 * and the layout methods add Soil components there, which SetKnifeVisible and GetSoilFromLength
 * address by unit index. Start needs the BodyController and ShopController singletons to exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroundController : MonoBehaviour {

	// Path of the resources [土]
	private string GROUND_ELEMENT_PATH = "Ground/";
	
	// Pah of the resources [預置物]
	private string GROUND_PREFAB_PATH = "Ground/Prefab/";
	
	// The default ground to be generated [預置物土壤名稱]
	private string DEFAULT_GROUND_PREFAB = "GroundBase";
	
	// The temple picture to be applied if the specified picture is missing [警呆用圖]
	private string UNKNOWN_GROUND_IMAGE_NAME = "Stage1SoilTilt_1";
	
	// The ground to be created, so that one piece of body to be created sit on (body width) / (ground length) from bottom [需要製造多少個土基底]
	private int BODY_TO_GROUND_UNIT_RATIO = 2;

	// Default offset of the stone from the ground [土與石頭之間的距離]
	private float STONE_Y_OFFSET = 200f;

	// Ground/Soil object list [土起始設定]
	private List<GameObject> _groundObjList = new List<GameObject>();
	
	// A minimized aabb bound of the UIWidget on ground [視野範圍剪裁]
	public UIWidget CameraBound;
	
	// UIWidget.transform.parent [系統參數]
	private UIRoot _root;
	
	// Stone on ground [石頭起始設定]
	public Transform Stone;

	// FB phantom icons [Facebook 大頭貼的替代圖]
	public List<Sprite> fbFakeIcon;
	
	// * Singleton Accessor
	private static GroundController _instance = null;
	/// <summary>
	/// Holds the first GroundController whose Awake ran; it is null before that, and later
	/// instances never replace it.
	/// </summary>
	public static GroundController Instance {
		
		get {
			return _instance;
		}
		
	}
	
	// * Property
	public int GroundCount {
		
		get {
			// Zero when the list is null; otherwise the number of pieces, which includes both
			// pieces that a TailGround call on an empty stack creates.
			if (_groundObjList == null) {
				return 0;
			}
			return _groundObjList.Count;
		}
		
	}
	
	// * System Methods
	
	void Awake() {
		
		// A second GroundController keeps running but cannot be reached through Instance.
		if (_instance == null) {
			_instance = this;			
		}
	}
	
	void Start () {
		
		// Delegates are hooked before the ground is built, and Initialize must run before
		// SetGround because PutStone moves the Stone that Initialize finds.
		RegisterBodyTailedDelegate();
		
		Initialize();

		SetGround();
	}	
	
	// ====================== Functions ==========================
	
	public void SetGround() {
		
		// Clear current ground
		for (int i = _groundObjList.Count - 1; i >= 0; i--) {
			// DestroyImmediate removes old pieces at once, so they never sit beside the fresh
			// stack; the ClearGround inside PutGroundWithLevelData then finds the list already
			// empty.
			DestroyImmediate(_groundObjList[i]);
		}
		
		_groundObjList.Clear();
		
		AdjustCameraBound();
		
		PutGroundWithLevelData();
		
	}
	
	
	void AdjustCameraBound() {
		
		UIRoot root = NGUITools.FindInParents<UIRoot>(transform);
		// Screen width in UIRoot units, scaled by activeHeight over screen height: a 1920x1080
		// screen with activeHeight 720 gives 1280, so the bound's x goes to -640.
		float rootWidth = Screen.width * ((float)root.activeHeight / Screen.height);
		
		CameraBound.transform.localPosition = new Vector3(-rootWidth / 2, CameraBound.transform.localPosition.y, CameraBound.transform.localPosition.z);
	}
	
	/// <summary>
	/// Registers body tailed delegate
	/// </summary>
	void RegisterBodyTailedDelegate() {
		// Removing before adding keeps a second call from subscribing the handler twice.
		BodyController.Instance.onBodyTailed -= OnBodyTailed;
		BodyController.Instance.onBodyTailed += OnBodyTailed;
		ShopController.Instance.onItemBought -= OnItemBought;
		ShopController.Instance.onItemBought += OnItemBought;
	}
	
	/// <summary>
	/// Initialize
	/// </summary>
	void Initialize() {
		
		/*	UIRoot in the enitre hierarchy:
			UIRoot
				Anchor
					Camera	*/
		_root = transform.root.gameObject.GetComponent< UIRoot >();		
		// Replaces whatever Stone was set in the inspector with the child named SoilCap, which
		// PutStone moves.
		Stone = transform.FindChild("SoilCap");
	}
	
	/// <summary>
	/// Raises the body tailed event.
	/// </summary>
	/// <param name="newBodyObj">New body object.</param>
	public void OnBodyTailed(GameObject newBodyObj) {
	
	}

	/// <summary>
	/// Raises the item bought event.
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="result">Result.</param>
	public void OnItemBought(ShopItemData item, ShopController.EBuyResult result) {
		// Only LENGTH_UP purchases change the ground; the buy result is not read here.
		if (item.itemType != ShopItemData.EItemType.LENGTH_UP) {
			return;
		}
		
		// How furthur the count of ground to be combined
		int tailingTime = int.Parse(item.param);
		
		float groundHeight = 0;
		// item.param is a count of body length units, parsed with int.Parse, which throws
		// FormatException on non-numeric text; each unit adds BODY_TO_GROUND_UNIT_RATIO default
		// pieces, so param 3 adds 6 pieces.
		for (int i = 0; i < tailingTime * BODY_TO_GROUND_UNIT_RATIO; i++) {
			// The value is the height of the newly added piece only.
			groundHeight = TailGround();
			CameraBound.height += (int)groundHeight;
		}
		
		// The stone moves once, after all new pieces are in place.
		PutStone();
	}
	
	/// <summary>
	/// The first piece sits at local (1,1,1); each later one goes to x 0, z 0 and a y lowered by
	/// the widget height of the piece above, so the stack grows downward. Example: a piece at y 1
	/// with height 256 puts the next one at y -255.
	/// </summary>
	void PositionGround(GameObject targetGround, GameObject groundOnTop) {
		targetGround.transform.parent = this.transform;
		targetGround.transform.localScale = Vector3.one;
		
		if (groundOnTop == null) {
			targetGround.transform.localPosition = Vector3.one;
		}
		else {
			targetGround.transform.localPosition = new Vector3(0
																			,
																			groundOnTop.transform.localPosition.y - groundOnTop.GetComponent<UI2DSprite>().height
																			,
																			0);
		}
	}
		
	float PutFirstGround() {
		GameObject groundBaseObj = InstantiateGroundObj();
		
		// The top piece is named 1, and later pieces take the list count as their name, so names
		// match 1-based positions.
		groundBaseObj.name = "1";
		
		PositionGround(groundBaseObj, null);
		
		// Only z is reset, so the top piece ends at local (1,1,0).
		groundBaseObj.transform.localPosition = new Vector3(groundBaseObj.transform.localPosition.x
																		,
																		groundBaseObj.transform.localPosition.y
																		,
																		0);
		
		// The top piece never shows a cut line.
		groundBaseObj.transform.FindChild("CutLinePanel").gameObject.SetActive(false);
		
		// It is added before tailing, so the following TailGround call takes its else branch and
		// stacks a second default piece below this one.
		_groundObjList.Add(groundBaseObj);
		
		// Set groundBase size
		float sizeY = TailGround();
		
		// The height added and returned is the second piece's; the top piece's own height is never
		// added to CameraBound.
		CameraBound.height += (int)sizeY;
		
		PutStone();
		
		return sizeY;
	}
	
	/// <summary>
	/// Appends one piece below the current bottom piece and returns that piece's sprite bounds
	/// height. On an empty stack, groundName is not used: PutFirstGround builds two default pieces
	/// instead.
	/// </summary>
	public float TailGround(string groundName) {		
		
		if (_groundObjList.Count == 0) {
			return PutFirstGround();
		}
		else {
			GameObject newSoilObj = InstantiateGroundObj(groundName);
			
			PositionGround(newSoilObj, _groundObjList[_groundObjList.Count - 1]);
			
			_groundObjList.Add(newSoilObj);
			
			// The name is set after the Add, so it equals the new count; for example, the fifth
			// piece is named 5.
			newSoilObj.name = "" + _groundObjList.Count;
			
			// SetCutLine reads the list count, so it must run after the Add above.
			SetCutLine(newSoilObj);
			
			// This is the sprite asset's bounds height, not the UI2DSprite widget height that
			// PositionGround stacks by.
			return newSoilObj.GetComponent<UI2DSprite>().sprite2D.bounds.size.y;
		}
	}
	
	public void SetCutLine(GameObject groundObj) {
		
		GameObject cutLinePanel = groundObj.transform.FindChild("CutLinePanel").gameObject;

		// A cut line shows on every BODY_TO_GROUND_UNIT_RATIO-th piece, at counts 2, 4, 6 and so
		// on, which are list indices 1, 3, 5: one per body length unit.
		if (_groundObjList.Count % BODY_TO_GROUND_UNIT_RATIO != 0) {
			cutLinePanel.SetActive(false);
		}
		else {
			cutLinePanel.SetActive(true);
			
			// The multiplication binds before the concatenation: for the 4th piece, with a unit of
			// 10 and a measure of cm, 4/2*10 gives 20cm.
			cutLinePanel.transform.FindChild("DepthLabel").gameObject.GetComponent<UILabel>().text
				= string.Empty + (_groundObjList.Count/BODY_TO_GROUND_UNIT_RATIO)*(GameDataCenter.Instance.BribelixData.bribelixData.defaultBodyLengthUnit)+
				GameDataCenter.Instance.BribelixData.bribelixData.defaultBodyLengthMeasure;
			
			// Knives start hidden, and SetKnifeVisible shows them one unit at a time.
			cutLinePanel.transform.FindChild("Knife").gameObject.SetActive(false);
		}
	}
	
	public void SetKnifeVisible(int index, bool isVisible) {
		
		// Maps a body length unit to the piece holding its cut line: unit 0 goes to list index 1
		// and unit 2 to index 5. An index past the end returns without effect.
		int actualIndex = (index+1) * BODY_TO_GROUND_UNIT_RATIO - 1;
		
		if (_groundObjList == null || actualIndex >= _groundObjList.Count) {
			return;
		}
		
		GameObject cutLinePanel = _groundObjList[actualIndex].transform.FindChild("CutLinePanel").gameObject;
		
		cutLinePanel.transform.FindChild("Knife").gameObject.SetActive(isVisible);
	}
	
	public float GetGroundY(int index) {
		
		// The offset is one unit less than in SetKnifeVisible and GetSoilFromLength: index 1 reads
		// list index 1, index 3 reads index 5, and index 0 gives -1 and returns 0. The result is
		// the piece's world y, not its local y.
		int actualIndex = index * BODY_TO_GROUND_UNIT_RATIO - 1;
		
		if (_groundObjList == null || _groundObjList.Count <= actualIndex || actualIndex < 0) {
			return 0;
		}
		
		return _groundObjList[actualIndex].transform.position.y;
		
	}
	
	public float TailGround() {
		return TailGround(DEFAULT_GROUND_PREFAB);
	}
	
	GameObject InstantiateGroundObj() {
		return InstantiateGroundObj(DEFAULT_GROUND_PREFAB);
	}
	
	GameObject InstantiateGroundObj(string groundName) {
		
		// Every piece is cloned from the default prefab; groundName only picks the sprite, loaded
		// from Ground/ plus that name.
		GameObject soilObj = Instantiate(Resources.Load(GROUND_PREFAB_PATH + DEFAULT_GROUND_PREFAB)) as GameObject;
			
		UI2DSprite sprite = soilObj.GetComponent<UI2DSprite>();

		// The default name keeps the prefab's own sprite and color.
		if (groundName != DEFAULT_GROUND_PREFAB) {
				
			Sprite groundSprite = Resources.Load(GROUND_ELEMENT_PATH + groundName, typeof(Sprite)) as Sprite;
			
			if (groundSprite == null) {
				Debug.LogWarning("Sprite is null! Path: " + GROUND_ELEMENT_PATH + groundName);
				// A missing sprite falls back to the placeholder image, tinted black; a sprite
				// that is found gets white.
				groundSprite = Resources.Load(GROUND_ELEMENT_PATH + UNKNOWN_GROUND_IMAGE_NAME, typeof(Sprite)) as Sprite;
				sprite.color = Color.black;
			}
			else {
				sprite.color = Color.white;
			}
			
			sprite.sprite2D = groundSprite;
		}

		return soilObj;
	}
	
	/// <summary>
	/// Puts the stone on ground.
	/// </summary>
	void PutStone() {
		
		// On an empty stack, Stone is left where it is.
		if (_groundObjList == null || _groundObjList.Count == 0) {
			return;
		}
		
		// Only y changes: the stone goes STONE_Y_OFFSET below the bottom piece's local y, so a
		// bottom piece at y -767 puts it at -967.
		float yPos = _groundObjList[_groundObjList.Count - 1].transform.localPosition.y;
		
		Stone.transform.localPosition = new Vector3(Stone.transform.localPosition.x
																					,
																					yPos - STONE_Y_OFFSET
																					,
																					Stone.transform.localPosition.z);
		
	}
		
	// ========================= API ============================
	
	/// <summary>
	/// Call this method to clear up the prefabs on the ground in hierarchy
	/// </summary>
	public void ClearGround() {
		
		if (_groundObjList == null || _groundObjList.Count == 0) {
			return ;
		}
		
		// Walks backward so that RemoveAt leaves the earlier indices valid; CameraBound.height and
		// the stone are left unchanged.
		for (int i = _groundObjList.Count-1; i >= 0; i--) {
			
			GameObject obj =_groundObjList[i];
			
			_groundObjList.RemoveAt(i);
			
			DestroyImmediate(obj);
		}
	}
	
		
	/// <summary>
	/// Call this method while you want to change the ground to specified one.
	/// </summary>
	public void PutGroundWithLevelData() {
		
		// Clear current ground
		ClearGround();

		SoilData soil;
		float dist;

		// Start generating ground assigned
		for (int i = 0; i < GameDataCenter.Instance.BribelixData.bribelixLevel.levelDataList.Count; i++) {
			
			// Each level entry gets BODY_TO_GROUND_UNIT_RATIO pieces of its soil image, and only
			// the first of them (j 0) gets a Soil. From an empty stack, entry 0's first call
			// builds PutFirstGround's two default pieces, so entry i's Soil lands on index 2i+1,
			// matching GetSoilFromLength(i), and n entries give 2n+1 pieces.
			for (int j = 0; j < BODY_TO_GROUND_UNIT_RATIO; j++) {
				
				soil = GameDataCenter.Instance.SoilData.GetSoilWithID(GameDataCenter.Instance.BribelixData.bribelixLevel.levelDataList[i].Soil);
				
				dist = TailGround(soil.img);
				CameraBound.height += (int)dist;
				
				if (j % BODY_TO_GROUND_UNIT_RATIO == 0) {
					Soil targetSoil = _groundObjList[_groundObjList.Count-1].AddComponent<Soil>();
					
					targetSoil.SetSoilData(soil);
				}
			}
			
		}		
		
		PutStone();
	}
	
	/// <summary>
	/// Appends one level entry's pair of pieces, with a Soil on the first. On a stack of 2n+1
	/// pieces, passing n puts that Soil at index 2n+1, where GetSoilFromLength(n) finds it.
	/// </summary>
	public void ExtendGround(int index) {
		
		SoilData soil;
		float dist;	
		
		for (int j = 0; j < BODY_TO_GROUND_UNIT_RATIO; j++) {
				
			soil = GameDataCenter.Instance.SoilData.GetSoilWithID(GameDataCenter.Instance.BribelixData.bribelixLevel.levelDataList[index].Soil);
			
			dist = TailGround(soil.img);
			CameraBound.height += (int)dist;
			
			if (j % BODY_TO_GROUND_UNIT_RATIO == 0) {
				Soil targetSoil = _groundObjList[_groundObjList.Count-1].AddComponent<Soil>();
				
				targetSoil.SetSoilData(soil);
			}
		}
		
		PutStone();
	}

	
	/// <summary>
	/// Call this method to change the whole ground based on the environment id (eg. 'grass' / 'desert' / 'snow').
	/// </summary>
	/// <param name="id">Environment id provided.</param>
	public void PutGroundWithEnvironmentID(string id, bool isClear) {
		
		// Clear current ground
		if (isClear)
			ClearGround();
		
		// When isClear is false, the layers are appended below the existing stack.
		EnvironmentData target = GameDataCenter.Instance.EnvironmentData.GetEnvironmentDataWithID(id);
		
		SoilData soil;
		float dist;

		// Start generating ground assigned
		if (target.Soil1 != null && target.Soil1.Length > 0) {
			
			// A layer SoilDeep1 units deep adds twice that many pieces, and each even i gives the
			// first piece of a pair a Soil. Example: SoilDeep1 of 2 adds 4 pieces, with Soils on
			// the 1st and 3rd.
			for (int i = 0; i < target.SoilDeep1 * BODY_TO_GROUND_UNIT_RATIO; i++) {
				
				soil = GameDataCenter.Instance.SoilData.GetSoilWithID(target.Soil1);
				
				dist = TailGround(soil.img);
				CameraBound.height += (int)dist;
				
				if (i % BODY_TO_GROUND_UNIT_RATIO == 0) {
					Soil newSoil = _groundObjList[_groundObjList.Count-1].AddComponent<Soil>();
				
					newSoil.SetSoilData(soil);
				}
			}
		}
	
		// Every layer adds an even number of pieces, so the Soil pieces stay at odd list indices
		// across layers when the stack starts empty or with an odd length.
		if (target.Soil2 != null && target.Soil2.Length > 0) {
			
			for (int i = 0; i < target.SoilDeep2 * BODY_TO_GROUND_UNIT_RATIO; i++) {
				
				soil = GameDataCenter.Instance.SoilData.GetSoilWithID(target.Soil2);
				
				dist = TailGround(soil.img);
				CameraBound.height += (int)dist;
					
				if (i % BODY_TO_GROUND_UNIT_RATIO == 0) {
					Soil newSoil = _groundObjList[_groundObjList.Count-1].AddComponent<Soil>();
				
					newSoil.SetSoilData(soil);
				}
			}
		}
		
		// The third to fifth layers repeat the same pattern, and a null or empty id skips its
		// layer.
		if (target.Soil3 != null && target.Soil3.Length > 0) {
			
			for (int i = 0; i < target.SoilDeep3 * BODY_TO_GROUND_UNIT_RATIO; i++) {
				
				soil = GameDataCenter.Instance.SoilData.GetSoilWithID(target.Soil3);
				
				dist = TailGround(soil.img);
				CameraBound.height += (int)dist;
					
				if (i % BODY_TO_GROUND_UNIT_RATIO == 0) {
					Soil newSoil = _groundObjList[_groundObjList.Count-1].AddComponent<Soil>();
				
					newSoil.SetSoilData(soil);
				}
			}
		}
		
		if (target.Soil4 != null && target.Soil4.Length > 0) {
			
			for (int i = 0; i < target.SoilDeep4 * BODY_TO_GROUND_UNIT_RATIO; i++) {
				
				soil = GameDataCenter.Instance.SoilData.GetSoilWithID(target.Soil4);
				
				dist = TailGround(soil.img);
				CameraBound.height += (int)dist;
					
				if (i % BODY_TO_GROUND_UNIT_RATIO == 0) {
					Soil newSoil = _groundObjList[_groundObjList.Count-1].AddComponent<Soil>();
				
					newSoil.SetSoilData(soil);
				}
			}
		}
		
		if (target.Soil5 != null && target.Soil5.Length > 0) {
			
			for (int i = 0; i < target.SoilDeep5 * BODY_TO_GROUND_UNIT_RATIO; i++) {
				
				soil = GameDataCenter.Instance.SoilData.GetSoilWithID(target.Soil5);
				
				dist = TailGround(soil.img);
				CameraBound.height += (int)dist;
					
				if (i % BODY_TO_GROUND_UNIT_RATIO == 0) {
					Soil newSoil = _groundObjList[_groundObjList.Count-1].AddComponent<Soil>();
				
					newSoil.SetSoilData(soil);
				}
			}
		}
		

		
		// Tail the stone object
		PutStone();
	}
	
	public Soil GetSoilFromLength(int index) {
		
		// Unit index n maps to list index 2n+1, the piece the layout methods gave a Soil. Returns
		// null when that index is out of range or when the piece has no Soil, as with pieces added
		// by a LENGTH_UP purchase.
		int actualIndex = (index+1) * BODY_TO_GROUND_UNIT_RATIO - 1;
		
		if (_groundObjList == null || actualIndex >= _groundObjList.Count || actualIndex < 0) {
			return null;
		}
		
		
		return _groundObjList[actualIndex].GetComponent<Soil>();
	}
		
}
