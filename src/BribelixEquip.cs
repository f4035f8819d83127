/*
 * Singleton that equips a hat or glasses by loading a prefab by name from Resources under Art/Hat/
 * or Art/Glass/. The new instance becomes the only child of the matching dock. Each setter first
 * destroys the dock's children at once, then places the new instance at zero local position with
 * unit scale and moves it and its children to this object's layer. Update works as an inspector
 * trigger: setting isSetHat or isSetGlass calls the matching setter once with setHatName and
 * clears the flag.
 */
using UnityEngine;

public class BribelixEquip : MonoBehaviour {
	const string HAT_PREFAB_PATH = "Art/Hat/";
	const string GLASS_PREFAB_PATH = "Art/Glass/";

	private static BribelixEquip _instance = null;
	public static BribelixEquip Instance{ get{ return _instance; } }

	public string currentHatName;
	public string currentGlassName;

	public GameObject hatDock;
	public GameObject glassDock;

	public bool isSetHat;
	public bool isSetGlass;
	public string setHatName = string.Empty;

	void Awake()
	{
		if (_instance == null)
			_instance = this;
	}

	void Update()
	{
		if(isSetHat)
		{
			isSetHat = false;
			SetHat(setHatName);
		}

		if(isSetGlass)
		{
			isSetGlass = false;
			SetGlass(setHatName);
		}
	}

	public void SetHat(string hatName)
	{
		currentHatName = hatName;

		//turn on hat
		if(hatDock.transform.childCount > 0)
		{
			// Counting down from the last child keeps indices valid while DestroyImmediate removes
			// children one by one.
			for(int i = hatDock.transform.childCount - 1 ; i>=0 ; i-- )
			{
				DestroyImmediate(hatDock.transform.GetChild(i).gameObject);
			}
		}
		
		GameObject newHat = Instantiate(Resources.Load(HAT_PREFAB_PATH + hatName)) as GameObject;
		newHat.transform.parent = hatDock.transform;
		newHat.transform.localScale = Vector3.one;
		newHat.transform.localPosition = Vector3.zero;

		newHat.layer = gameObject.layer;
		NGUITools.SetChildLayer(newHat.transform, newHat.layer);
	}

	public void SetGlass(string glassName)
	{
		currentGlassName = glassName;

		if(glassDock.transform.childCount > 0)
		{
			for(int i = glassDock.transform.childCount - 1 ; i>=0 ; i-- )
			{
				DestroyImmediate(glassDock.transform.GetChild(i).gameObject);
			}
		}
		Debug.Log("SetGlass: " + glassName);
		GameObject newGlass = Instantiate(Resources.Load(GLASS_PREFAB_PATH + glassName)) as GameObject;
		newGlass.transform.parent = glassDock.transform;
		newGlass.transform.localScale = Vector3.one;
		newGlass.transform.localPosition = Vector3.zero;

		newGlass.layer = gameObject.layer;
		NGUITools.SetChildLayer(newGlass.transform, newGlass.layer);
	}
}
