/*
 * Lets a tester drive CutResultPriceGrid from the Inspector: ticking isClear clears it, and
 * ticking isTestAppend appends a row built from appendScore and appendName; each flag resets
 * itself, so one tick acts once.
 */
using UnityEngine;

public class CutResultPriceGridTest : MonoBehaviour {

	private CutResultPriceGrid _grid;
	
	public bool isClear = false;
	
	public bool isTestAppend = false;
	
	public int appendScore = 0;

	public string appendName = string.Empty;
	// Use this for initialization
	private void Start () 
	{
		_grid = gameObject.GetComponent<CutResultPriceGrid>();
	}
	
	// Update is called once per frame
	private void Update () 
	{
		if(isClear)
		{
			isClear = false;
			_grid.Clear();	
		}
		
		if(isTestAppend)
		{
			isTestAppend = false;
			CutResultGridData data = new CutResultGridData();
			data.Price = appendScore;
			data.Name = appendName;
			_grid.Append(data);
		}
	}
}
