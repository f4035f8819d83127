/*
 * Shows a paged list of other games fetched through ParseManager. Show slides the panel in,
 * disables the opening screen's collider and the UI camera, and requests the records once through
 * Sync. OnSyncFinished only stores a copy of the records and raises a flag. The next Update builds
 * one page per record, named "1", "2" and so on in list order. Next and previous navigation parse
 * the current page's name, find the neighbouring page by name, and tween both pages. OnClose
 * reverses Show and slides the panel back out.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class OurGamesController : MonoBehaviour
{	
	#region Constant
	
	private const float PIC_WIDTH = 512f;
	private const float PIC_HEIGHT = 512f;
	/// <summary>
	/// The panel's x position when closed; IN_X is its x when shown.
	/// </summary>
	private const float OUT_X = 800f;
	private const float IN_X = 0;
	private const string OURGAMES_TABLE_NAME = "OurGames";
	private const string OURGAMES_ELEMENT_PATH = "Prefabs/OurGamesElement";
	
	#endregion

	public UICamera uiCamera;
	
	private static OurGamesController _instance;
	public bool isVisible;
	public GameObject maskObject;
	/// <summary>
	/// Filled by OnSyncFinished and read by Update; each record becomes one page.
	/// </summary>
	private List<OurGamesRecord> _recordList = new List<OurGamesRecord>();
	/// <summary>
	/// Used only for its count, which is the last valid page number for navigation.
	/// </summary>
	private List<GameObject> _panelList = new List<GameObject>();
	
	public Transform inTarget;
	public Transform rightOutTarget;
	public Transform leftOutTarget;
	
	public bool isSynced;
	private Transform _elementRoot;
	private bool _shouldInstantiate;
	private Object _elementObj;
	private GameObject _currentElement;
	
	public bool isShow;

	public static OurGamesController Instance
	{
		get
		{
			return _instance;
		}
	}
	
	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}	
		// The page prefab is loaded once here and instantiated for each record later.
		_elementObj = Resources.Load(OURGAMES_ELEMENT_PATH);
		_elementRoot = transform.FindChild("root");
	}

	void Update()
	{
		// Setting isShow from outside opens the panel on the next frame; the flag resets, so it
		// opens once.
		if (isShow)
		{
			isShow = false;
			Show();
		}
		
		// Pages are built here, on the Update after the sync callback raised the flag, rather than
		// inside the callback.
		if (_shouldInstantiate)
		{
			_shouldInstantiate = false;
			int count = 0;
			foreach (var item in _recordList)
			{
				Debug.Log("Instantiate element: " + item.Title);
				GameObject element = Instantiate(_elementObj) as GameObject;
				// The pre-increment makes the first page "1". Navigation relies on these names
				// being 1 to Count with no gaps.
				element.name = "" + ++count;
				SetupPanel(element, item);
				
				_panelList.Add(element);
				// The page shown first is the record whose Order is 1, while paging moves by the
				// numeric names, so the two agree only when that record comes first in the list.
				if (item.Order == 1)
				{
					_currentElement = element;
					element.GetComponent<OurGamesElement>().BringIn(inTarget, rightOutTarget);
					element.GetComponent<OurGamesElement>().previousPageButton.SetActive(false);
				}
			}
		}
	}
	
	void Start()
	{
		// Clears any pages left under the root in the scene, iterating backwards so indices stay
		// valid, and then starts in the closed state.
		for (int i = _elementRoot.childCount - 1; i >= 0; i--)
		{
			Destroy(_elementRoot.GetChild(i).gameObject);
		}
		OnClose();
	}
	
	public void Show()
	{
		// Already launched
		if (isVisible)
		{
			return;
		}
		Debug.Log("Show");
		
		isVisible = true;
		
		OpeningController.Instance.gameObject.collider.enabled = false;
		
		uiCamera.gameObject.SetActive(false);
		maskObject.SetActive(true);
		_elementRoot.gameObject.SetActive(true);
		HOTween.To(transform, 0.2f, new TweenParms()
			.Prop("localPosition", new Vector3(IN_X, transform.localPosition.y, transform.localPosition.z)));
		// Sync returns at once after the first successful fetch, so reopening the panel reuses the
		// pages that already exist.
		Sync();
	}
	
	public void Sync()
	{
		if (isSynced)
		{
			return;
		}
		
		ParseManager.Instance.RequestOurGames(OURGAMES_TABLE_NAME, OnSyncFinished);
	}
	
	public void OnSyncFinished(List<OurGamesRecord> result)
	{
		Debug.Log("OnSyncFinished");

		// A second request's answer (Show, close and Show again before the first came back) would
		// build every page twice.
		if (isSynced)
		{
			return;
		}
		isSynced = true;		
		
		// A new list is made from a copy of the result's elements, so later changes to the
		// caller's list do not affect the pages.
		_recordList = new List<OurGamesRecord>(result.ToArray());
		_shouldInstantiate = true;

	}
	
	public void SetupPanel(GameObject element, OurGamesRecord record)
	{
		element.transform.parent = _elementRoot;
		element.transform.localScale = Vector3.one;
		element.transform.localPosition = rightOutTarget.localPosition;
		
		element.GetComponent<OurGamesElement>().SetElement(record);
	}
	
	public void OnNextClicked()
	{
		Debug.Log("OnNextClicked");
		
		if (_currentElement == null || _panelList == null)
		{
			return;
		}
		// Page names are the 1-based position, so with 3 pages the index ranges over 1..3 and an
		// index of 3 means there is no next page.
		int index = int.Parse(_currentElement.name);
		if (index >= _panelList.Count)
		{
			return;
		}
		
		_currentElement.GetComponent<OurGamesElement>().Dismiss(inTarget, leftOutTarget);
		// The current page leaves to the left and the next one enters from the right. Moving from
		// "2" to "3" of 3 pages hides the next button, because 2 + 1 >= 3.
		_currentElement = _elementRoot.FindChild("" + (index + 1)).gameObject;
		_currentElement.GetComponent<OurGamesElement>().BringIn(inTarget, rightOutTarget);
		
		if (index + 1 >= _panelList.Count)
		{
			_currentElement.GetComponent<OurGamesElement>().nextPageButton.SetActive(false);
		}
		else
		{
			_currentElement.GetComponent<OurGamesElement>().nextPageButton.SetActive(true);
		}
		
		FlurryController.Instance.paramDict.Clear();
		// Length falls back to "0" when the opening data or its dynamic part is not loaded yet.
		if (OpeningController.Instance._data != null 
			&& OpeningController.Instance._data.dynamicData != null)
		{
			FlurryController.Instance.paramDict["Length"] = "" + OpeningController.Instance._data.dynamicData.totalLengthRecord;
		}
		else
		{
			FlurryController.Instance.paramDict["Length"] = "0";
		}
		
		
		FlurryController.Instance.logEventWithParameters(
			FlurryController.EEventTiming.Ourgames_Right.ToString(), 
			FlurryController.Instance.paramDict);
	}
	
	public void OnPreviousClicked()
	{
		Debug.Log("OnPreviousClicked");
		
		if (_currentElement == null || _panelList == null)
		{
			return;
		}
		int index = int.Parse(_currentElement.name);
		// Page "1" has no predecessor; on every other page the current one leaves to the right and
		// the previous one enters from the left.
		if (index == 1)
		{
			return;
		}
		
		_currentElement.GetComponent<OurGamesElement>().Dismiss(inTarget, rightOutTarget);
		_currentElement = _elementRoot.FindChild("" + (index - 1)).gameObject;
		_currentElement.GetComponent<OurGamesElement>().BringIn(inTarget, leftOutTarget);

		if (index - 1 == 1)
		{
			_currentElement.GetComponent<OurGamesElement>().previousPageButton.SetActive(false);
		}
		else
		{
			_currentElement.GetComponent<OurGamesElement>().previousPageButton.SetActive(true);
		}
		
		FlurryController.Instance.paramDict.Clear();
		if (OpeningController.Instance._data != null 
			&& OpeningController.Instance._data.dynamicData != null)
		{
			FlurryController.Instance.paramDict["Length"] = "" + OpeningController.Instance._data.dynamicData.totalLengthRecord;
		}
		else
		{
			FlurryController.Instance.paramDict["Length"] = "0";
		}
		
		FlurryController.Instance.logEventWithParameters(
			FlurryController.EEventTiming.Ourgames_Left.ToString(), 
			FlurryController.Instance.paramDict);
	}
	
	public void Mask()
	{
		OnClose();
	}
	
	public void OnClose()
	{
		Debug.Log("OnClose");
		
		isVisible = false;
		// OnClose also runs from Start, so the panel begins off-screen at OUT_X with the mask and
		// pages hidden.
		OpeningController.Instance.LockInput();
		uiCamera.gameObject.SetActive(true);
		HOTween.To(transform, 0.2f, new TweenParms()
			.Prop("localPosition", new Vector3(OUT_X, transform.localPosition.y, transform.localPosition.z)));
		maskObject.SetActive(false);
		_elementRoot.gameObject.SetActive(false);
	}
}
