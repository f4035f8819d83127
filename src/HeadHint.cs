/*
 * Shows and hides hint objects above the head through a singleton. `Start` maps each `EHintType`
 * to the child GameObject whose name equals the enum name and hides it. Only types whose child was
 * found can be toggled later. The CAP hint also toggles the separate underground cap object, and
 * the text overload fills a child label and replays the dialogue tweens.
 */
using UnityEngine;
using System.Collections.Generic;


public class HeadHint : MonoBehaviour {

	
	public enum EHintType
	{
		CAP,
		DIALOGUE,
		NEED_NEW_FOOD,
		
		/// <summary>
		/// Count marker used only to bound the loop in `BuildHintDict`; it has no child object.
		/// </summary>
		MAX
	}

	private static HeadHint _instance = null;
	public static HeadHint Instance
	{
		get
		{
			return _instance;
		}
	}

	public GameObject UndergroundCapHint;

	Dictionary<EHintType, GameObject> _hintDict = new Dictionary<EHintType, GameObject>();

	void Awake()
	{
		// The first instance wins; later copies keep running but are not reachable through
		// `Instance`.
		if (_instance == null)
		{
			_instance = this;
		}
	}

	// Use this for initialization
	void Start () 
	{
		BuildHintDict();
	}

	void BuildHintDict()
	{
		_hintDict.Clear();

		for (int i = 0; i < (int) EHintType.MAX; i++)
		{
			// A missing child is logged and left out, and `EnableHint` later rejects that type as
			// unknown.
			if(transform.FindChild(((EHintType) i).ToString()) == null)
			{
				Debug.LogError("Hint game object not found: " + ((EHintType) i).ToString());
				continue;
			}

			_hintDict[(EHintType) i] = transform.FindChild(((EHintType) i).ToString()).gameObject;
			_hintDict[(EHintType) i].SetActive(false);
		}
	}

	/// <summary>
	/// Only this overload mirrors CAP onto `UndergroundCapHint`, which must be assigned.
	/// </summary>
	public void EnableHint(EHintType type, bool isEnable) 
	{
		if(!_hintDict.ContainsKey(type))
		{
			Debug.LogError("Unknown hint");
			return;
		}

		_hintDict[type].SetActive(isEnable);

		if(type == EHintType.CAP)
			UndergroundCapHint.SetActive(isEnable);
	}
	
	/// <summary>
	/// The hint needs a child named "Text" with a `UILabel`; DIALOGUE additionally needs
	/// `TweenPosition` and `TweenScale`.
	/// </summary>
	public void EnableHint(EHintType type, bool isEnable, string textContent) 
	{
		if(!_hintDict.ContainsKey(type))
		{
			Debug.LogError("Unknown hint");
			return;
		}

		_hintDict[type].SetActive(isEnable);
		_hintDict[type].transform.FindChild("Text").gameObject.GetComponent<UILabel>().text = textContent;
		if (type == EHintType.DIALOGUE)
		{
			// Resetting before playing forward restarts the pop-in animation even if it has
			// already played.
			_hintDict[type].GetComponent<TweenPosition>().ResetToBeginning();
			_hintDict[type].GetComponent<TweenScale>().ResetToBeginning();
			_hintDict[type].GetComponent<TweenPosition>().PlayForward();
			_hintDict[type].GetComponent<TweenScale>().PlayForward();
		}
	}

	/// <summary>
	/// Uses `activeInHierarchy`, so a hint under an inactive parent reads as disabled.
	/// </summary>
	public bool isHintEnabled(EHintType type)
	{
		if(!_hintDict.ContainsKey(type))
		{
			return false;
		}
		return _hintDict[type].activeInHierarchy;
	}
}
