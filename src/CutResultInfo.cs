/*
 * Drives the per-cut result panel. Awake finds the labels, money icon and price grid under the
 * "InfoLabel" child by fixed names, and the properties then read and write those labels directly.
 * MoveIn and MoveOut play the root's UIPlayTween groups 0 and 1, with MoveOut clearing the texts
 * first. The nested grid is exposed as priceGrid so callers can append rows, and ResetReceipt and
 * RefreshPanel pass clearing and refreshing on to it.
 */
using UnityEngine;
using Holoville.HOTween;

public class CutResultInfo : MonoBehaviour
{
	private const string RESULT_PRICE_PREFAB = "/GUI/ResultPrice";
	
	private bool _isGrowing;
	
	private bool _isRotten;
	
	private GameObject _labelRoot;
	
	private UILabel _nameLabel;
	
	private UI2DSprite _totalMoneySprite;
	
	private UILabel _totalPriceLabel;
	
	private Transform _comboRoot;
	
	private UILabel _comboNumberLabel;

	[HideInInspector]
	public CutResultPriceGrid priceGrid;
	
	private UILabel _comboRatioLabel;

	private string NEW_BODY_BBCODE 		= "[FF0000]";
	private string MATURE_PRICE_BBCODE	= "[EEEE00]";
	private string IMMATURE_PRICE_BBCODE= "[000000]";
	private string COMBO_PRICE_BBCODE	= "[FF00FF]";

	public bool isGrowing
	{
		get { return _isGrowing; }
		set{ _isGrowing = value; }
	}

	public bool isRotten
	{
		get{ return _isRotten; }
		set{ _isRotten = value; }
	}

	public string bodyName
	{
		get{ return _nameLabel.text; }
		set { _nameLabel.text = value;}
	}

	public string price
	{
		get{ return _totalPriceLabel.text; }
		// Setting a price also turns the money icon back on, which Clear switches off.
		set{ _totalPriceLabel.text= value; _totalMoneySprite.enabled = true; }
	}

	public string comboRatio
	{
		get { return _comboRatioLabel.text; }
		set { _comboRatioLabel.text = value;}
	}

	public string comboNumber
	{
		get { return _comboNumberLabel.text; }
		set
		{ 
			// An empty string hides the whole combo group and leaves the old number in the label;
			// any other value shows the group and writes it.
			if(value.Length == 0)
			{
				_comboRoot.gameObject.SetActive(false);
			}else
			{
				_comboRoot.gameObject.SetActive(true);
				_comboNumberLabel.text = value;
			}
		}
	}
	
	// ============================
	// Unity function
	// ============================
	void Awake()
	{
		BuildObjReference();
	}
	
	// ============================
	// Private function
	// ============================
	private void BuildObjReference()
	{
		// FindChild returns null for a missing child, so a renamed child in the prefab makes Awake
		// throw here.
		_labelRoot = transform.FindChild("InfoLabel").gameObject;
		_nameLabel = _labelRoot.transform.FindChild("BodyName").gameObject.GetComponent<UILabel>();
		_totalPriceLabel = _labelRoot.transform.FindChild("TotalPrice").gameObject.GetComponent<UILabel>();
		_totalMoneySprite = _totalPriceLabel.transform.FindChild("MoneyIcon").gameObject.GetComponent<UI2DSprite>();
		
		_comboRoot = _labelRoot.transform.FindChild("ComboText");
		_comboNumberLabel = _comboRoot.transform.FindChild("ComboNumber").gameObject.GetComponent<UILabel>();
		_comboRatioLabel = _comboRoot.transform.FindChild("ComboRatio").gameObject.GetComponent<UILabel>();

		priceGrid = _labelRoot.transform.FindChild("PriceGridPanel").FindChild("Grid").gameObject.GetComponent<CutResultPriceGrid>();
	}

	public void Clear()
	{
		_nameLabel.text = string.Empty;
		_totalPriceLabel.text = string.Empty;
		_comboNumberLabel.text = string.Empty;
		_totalMoneySprite.enabled = false;
		
		_isGrowing = false;
	}
	
	public void ResetReceipt()
	{
		priceGrid.Clear();
	}
	
	public void Show()
	{
		_labelRoot.SetActive(true);
	}

	public void MoveIn()
	{
		// UIPlayTween plays only the tweens whose group matches tweenGroup, so group 0 holds the
		// move-in tweens and group 1 the move-out ones.
		_labelRoot.GetComponent<UIPlayTween>().tweenGroup = 0;
		_labelRoot.GetComponent<UIPlayTween>().Play(true);
	}
	
	public void MoveOut()
	{
		Clear();
		_labelRoot.GetComponent<UIPlayTween>().tweenGroup = 1;
		_labelRoot.GetComponent<UIPlayTween>().Play(true);
	}

	public void RefreshPanel()
	{
		// BroadcastMessage reaches the grid and its children, so CutResultPriceGrid.Refresh runs;
		// DontRequireReceiver keeps objects without a Refresh method from logging errors.
		priceGrid.gameObject.BroadcastMessage("Refresh", SendMessageOptions.DontRequireReceiver);
	}

	public void Hide()
	{
		_labelRoot.SetActive(false);
	}
}
