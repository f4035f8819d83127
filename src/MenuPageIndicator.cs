/*
 * Shows which menu page is current by dimming every dot except one. Start collects the
 * SpriteRenderers of Root's children named 1, 2, 3 and so on, then highlights the first;
 * MenuController calls SetPage after each snap.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuPageIndicator : MonoBehaviour {
	
	private static float HIGH_LIGHT_ALPHA = 1;
	private static float LOW_LIGHT_ALPHA = 0.3f;

	private GameObject _root;
	private List<SpriteRenderer> _pageIndicator = new List<SpriteRenderer>();
	public bool _isVisible;

	public bool isVisible{
		get{
			return _isVisible;
		}
		
		set{
			if(_root != null){
				_root.SetActive(value);
			}
			_isVisible = value;
		}
	}
	
	// Use this for initialization
	void Awake () {
		_root = transform.FindChild("Root").gameObject;
	}
	
	// Use this for initialization
	void Start () {
		ScanIndicator();
		SetPage(1);
	}
	
	void ScanIndicator(){
		int indicatorIndex = 1;
		// Stops at the first missing number, so a gap in the names hides any later dots from
		// SetPage.
		while(true){
			Transform indicatorTrans = _root.transform.FindChild(string.Empty + indicatorIndex);
			if(indicatorTrans == null){
				break;
			}
			
			_pageIndicator.Add(indicatorTrans.gameObject.GetComponent<SpriteRenderer>());
			indicatorIndex++;
		}
	}
	
	/// <summary>
	/// Page numbers start at 1, only alpha changes, and an out-of-range page leaves every dot
	/// dimmed.
	/// </summary>
	public void SetPage(int page){
		for(int i=0;i<_pageIndicator.Count;i++){
			if(i == page - 1){
				_pageIndicator[i].color = new Color(_pageIndicator[i].color.r, _pageIndicator[i].color.g, _pageIndicator[i].color.b, HIGH_LIGHT_ALPHA);
			}
			else{
				_pageIndicator[i].color = new Color(_pageIndicator[i].color.r, _pageIndicator[i].color.g, _pageIndicator[i].color.b, LOW_LIGHT_ALPHA);
			}
		}
	}
}
