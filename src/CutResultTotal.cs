/*
 * Shows the end-of-run totals. ShowResult slides the "Total" root in, clears the labels, fills in
 * length and money, and picks the title by whether money is a new record. While the panel is
 * shown, the shared HUD mask is drawn just under it; Hide slides the root back and restores the
 * mask order it saved. HideAfterTween deactivates the root only if no ShowResult came after Hide,
 * and hasNewCollection shows or hides the collection button.
 */
using UnityEngine;

/// Controls the total result panel.
public class CutResultTotal : MonoBehaviour
{
	
	public bool isVisible = false;

	private const string NORMAL_TITLE = "TOTAL";
		
	private const string NEW_RECORD_TITLE = "New Record!";
		
	private UIPanel _panel;
	
	private GameObject _resultRoot;
		
	private UILabel _titleLabel;

	[HideInInspector]
	public CutResultPriceGrid totalResultGrid;

	private UILabel _lengthNumberLabel;

	private UILabel _lengthNewRecordLabel;

	private UILabel _moneyNumberLabel;

	private UILabel _moneyNewRecordLabel;

	private GameObject _collectionButton;
	
	/// <summary>
	/// Saved mask sort order while the panel is shown, or -1 when none is saved.
	/// </summary>
	private int _maskOriginalOrder = -1;
	
	public bool hasNewCollection
	{
		get
		{
			if(_collectionButton == null)
			{
				return false;
			}
			else
			{
				return _collectionButton.activeInHierarchy;
			}
		}
		set
		{
			if(_collectionButton != null)
			{
				_collectionButton.SetActive(value);
			}
			
			// Showing the collection button also sets Time.timeScale back to 1; hiding it leaves
			// the time scale as it is.
			if(value)
			{
				Time.timeScale = 1;
			}
		}
	}
	
	// ========================================
	// Unity function 
	// ========================================	
	private void Awake()
	{
		BuildObjReference();
	}
	
	// ========================================
	// Private function 
	// ========================================
	
	private void BuildObjReference()
	{
		_panel = gameObject.GetComponent<UIPanel>();
		
		_resultRoot = transform.FindChild("Total").gameObject;
		_titleLabel = _resultRoot.transform.FindChild("TitleLabel").gameObject.GetComponent<UILabel>();
		totalResultGrid = _resultRoot.transform.FindChild("TotalResultGridPanel").FindChild("Grid").gameObject.GetComponent<CutResultPriceGrid>();
		_lengthNumberLabel = _resultRoot.transform.FindChild("Length").FindChild("Number").gameObject.GetComponent<UILabel>();
		_lengthNewRecordLabel = _resultRoot.transform.FindChild("Length").FindChild("NewRecord").gameObject.GetComponent<UILabel>();
		_moneyNumberLabel = _resultRoot.transform.FindChild("Money").FindChild("Number").gameObject.GetComponent<UILabel>();
		_moneyNewRecordLabel = _resultRoot.transform.FindChild("Money").FindChild("NewRecord").gameObject.GetComponent<UILabel>();
		_collectionButton = _resultRoot.transform.FindChild("CollectionButton").gameObject;
	}
	
	// ========================================
	// Public function 
	// ========================================
	public void ShowResult(CutResultTotalData data)
	{
		isVisible = true;
		
		_resultRoot.SetActive(true);

		_resultRoot.GetComponent<TweenPosition>().PlayForward();
				
		// Clear runs before the numbers are written, so both NewRecord labels stay disabled after
		// ShowResult.
		Clear();
		
		_maskOriginalOrder = HudController.Instance.mask.sortOrder;
		// Example: a panel sortingOrder of 10 puts the mask at 9, just under the panel.
		HudController.Instance.mask.sortOrder = _panel.sortingOrder - 1;

		if(data.isMoneyNewRecord)
		{
			_titleLabel.color = Color.red;
			_titleLabel.text = NEW_RECORD_TITLE;
		}else
		{
			_titleLabel.color = Color.black;
			_titleLabel.text = NORMAL_TITLE;
		}
		
		_lengthNumberLabel.text = ""+data.length;
	
		_moneyNumberLabel.text = ""+data.money;
	}
	
	public void Hide()
	{
		isVisible = false;
		
		_resultRoot.GetComponent<TweenPosition>().PlayReverse();

		// Only a saved order (zero or above) is restored, and the marker is then reset to -1.
		if(_maskOriginalOrder >= 0)
		{
			HudController.Instance.mask.sortOrder = _maskOriginalOrder;
			_maskOriginalOrder = -1;
		}
	}
	
	public void HideAfterTween()
	{
		// A ShowResult after Hide sets isVisible again, so a late call here leaves the root
		// active.
		if(!isVisible)
		{
			_resultRoot.SetActive(false);			
		}
	}
	
	public void Clear()
	{
		_lengthNumberLabel.text = string.Empty;
		_lengthNewRecordLabel.enabled = false;
		_moneyNumberLabel.text = string.Empty;
		_moneyNewRecordLabel.enabled = false;
	}
}
