/*
 * At Start, gives one sortingOrder to every SpriteRenderer under target, inactive ones included.
 * ScanRenderer must run before SetOrder, which does nothing until the array exists.
 */
using UnityEngine;

public class BatchAdjustSpriteRendererOrder : MonoBehaviour
{
	public int sortOrder;
	public GameObject target;
	
	private SpriteRenderer[] rendererArray;

	// Use this for initialization
	void Start ()
	{
		ScanRenderer();
		SetOrder();
	}
	
	public void ScanRenderer()
	{
		rendererArray = target.GetComponentsInChildren<SpriteRenderer>(true);
	}
	
	public void SetOrder()
	{
		if(rendererArray == null)
		{
			return;
		}
		
		for(int i = 0; i < rendererArray.Length; i++)
		{
			rendererArray[i].sortingOrder = sortOrder;
		}
	}
}
