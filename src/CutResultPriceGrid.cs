/*
 * Shows a scrolling receipt in a UIGrid whose rows are named "001", "002" and so on. Append fills
 * the row at _currentIndex, colours it red and turns the previous row black. When no row of that
 * name exists, it first clones "001". When the index passes the visible rows, it tweens the grid
 * up one cell and appends from the tween's completion. _currentGridData carries the pending row
 * through those detours, and Clear hides every row and resets the index, offset and position.
 */
using UnityEngine;
using Holoville.HOTween;

public class CutResultPriceGrid : MonoBehaviour
{
	private const float SCROLL_TIME = 0.2f;
	
	private UIGrid _grid;
	
	/// <summary>
	/// Number of rows present before any cloning, taken as the count that fits without scrolling.
	/// </summary>
	private int _defaultSize;
	
	private int _currentIndex = 1;
	
	private int _scrollOffset = 0;
	
	private bool _isInitialized = false;

	private CutResultGridData _currentGridData = null;
	
	// ===========================
	// Unity function
	// ===========================
	private void Start()
	{
		Initialize();
	}
	
	// ============================
	// Private function
	// ============================
	private void Initialize()
	{
		if(_isInitialized)
		{
			return;
		}
		
		_grid = transform.gameObject.GetComponent<UIGrid>();
		
		_defaultSize = _grid.transform.childCount;
		
		_grid.Reposition();
		
		_isInitialized = true;
	}
	
	// ============================
	// Public function
	// ============================
	public void Clear()
	{
		if(!_isInitialized)
		{
			Initialize();
		}
		
		for(int i=0;i<_grid.transform.childCount;i++)
		{
			_grid.transform.GetChild(i).gameObject.SetActive(false);
		}
		
		_currentIndex = 1;
		
		_scrollOffset = 0;
		
		// _grid sits on this same object, so this also undoes every Scroll, a running one too.
		HOTween.Kill(_grid.transform);
		transform.localPosition = Vector3.zero;
	}
	
	public void Append()
	{
		Append(_currentGridData);
	}
	
	public void Append(CutResultGridData data)
	{
		if(!_isInitialized)
		{
			Initialize();
		}

		// A scroll still running ends first, so its callback appends its own row before this one.
		HOTween.Complete(_grid.transform);
		
		_currentGridData = data;
		
		// Example with five rows and no scroll: the sixth append clones "006" here, the re-entered
		// Append then scrolls, and the tween's callback finally fills row 6.
		if(_currentIndex > transform.childCount)
		{
			AddTag();
			return;
		}
		
		if(_currentIndex > _defaultSize+_scrollOffset)
		{
			Scroll();
			return;
		}
		
		Transform childTransform = _grid.transform.FindChild(""+_currentIndex.ToString("000"));
		
		childTransform.gameObject.SetActive(true);
		
		_grid.Reposition();
		
		UILabel[] labels = childTransform.gameObject.GetComponentsInChildren<UILabel>();
		if(labels != null)
		{
			for(int i=0;i<labels.Length;i++)
			{
				labels[i].color = Color.red;
			}
		}
		
		if(childTransform.FindChild("Price") != null)
		{
			childTransform.FindChild("Price").gameObject.GetComponent<UILabel>().text = ""+data.Price;
		}
		
		if(childTransform.FindChild("Name") != null)
		{
			childTransform.FindChild("Name").gameObject.GetComponent<UILabel>().text = ""+data.Name;
		}
		
		Transform lastCellTransform = _grid.transform.FindChild(""+(_currentIndex-1).ToString("000"));
		
		if(lastCellTransform != null)
		{
			labels = lastCellTransform.gameObject.GetComponentsInChildren<UILabel>();
			
			for(int i=0;i<labels.Length;i++)
			{
				labels[i].color = Color.black;
			}
		}
		
		_currentIndex++;
	}
	
	private void AddTag()
	{
		// Every new row is a copy of row 001, so its layout sets the layout of all later rows.
		GameObject tag = Instantiate(transform.FindChild("001").gameObject) as GameObject;
		tag.name = ""+_currentIndex.ToString("000");
		tag.transform.parent = _grid.transform;
		tag.transform.localScale = Vector3.one;
		
		_grid.Reposition();
		
		Append();
	}
	
	private void Scroll()
	{
		_scrollOffset++;
		
		Vector3 targetPos = new Vector3(_grid.transform.localPosition.x, 
			_grid.transform.localPosition.y + _grid.cellHeight,
			_grid.transform.localPosition.z);
		
		HOTween.To(_grid.transform, SCROLL_TIME, new TweenParms().Prop("localPosition", targetPos)
			.OnComplete(Append));
	}
	
	/// <summary>
	/// Turning the object off and on runs OnDisable and OnEnable on its components.
	/// </summary>
	public void Refresh()
	{
		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}
}
