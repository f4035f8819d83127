/*
 * Holds one row's price and name, which CutResultPriceGrid.Append writes into labels.
 */
using UnityEngine;

public class CutResultGridData
{
	public int Price;
	public string Name = string.Empty;
}
