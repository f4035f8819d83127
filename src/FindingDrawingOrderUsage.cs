using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// When isGoChecking is ticked, even in edit mode, lists the loaded sprite renderers and UIPanels
/// whose sortingOrder is not 0.
/// </summary>
[ExecuteInEditMode]
public class FindingDrawingOrderUsage : MonoBehaviour
{
	public bool isGoChecking = false;
	
	public List<SpriteRenderer> nonZeroOrderRendererList = new List<SpriteRenderer>();
	public List<UIPanel> nonZeroOrderPanelList = new List<UIPanel>();

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isGoChecking)
		{
			isGoChecking = false;
			nonZeroOrderRendererList.Clear();
			nonZeroOrderPanelList.Clear();
			
			SpriteRenderer[] _rendererList = FindObjectsOfType(typeof(SpriteRenderer)) as SpriteRenderer[];
			for(int i = 0; i < _rendererList.Length; i++)
			{
				if(_rendererList[i].sortingOrder != 0)
				{
					nonZeroOrderRendererList.Add(_rendererList[i]);
				}
			}
			
			UIPanel[] _panelList = FindObjectsOfType(typeof(UIPanel)) as UIPanel[];
			for(int i = 0; i < _panelList.Length; i++)
			{
				if(_panelList[i].sortingOrder != 0)
				{
					nonZeroOrderPanelList.Add(_panelList[i]);
				}
			}
		}
	}
}
