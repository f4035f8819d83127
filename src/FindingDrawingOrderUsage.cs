/*
 * Edit-time audit. Ticking isGoChecking makes the next Update fill two lists with every active
 * SpriteRenderer and UIPanel in the loaded scenes whose sortingOrder is not zero.
 */
using UnityEngine;
using System.Collections.Generic;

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
		// The flag is reset before the scan, so each tick gives one scan. Both lists are cleared
		// first, so they hold only the latest result.
		if(isGoChecking)
		{
			isGoChecking = false;
			nonZeroOrderRendererList.Clear();
			nonZeroOrderPanelList.Clear();
			
			SpriteRenderer[] renderers = FindObjectsOfType(typeof(SpriteRenderer)) as SpriteRenderer[];
			for(int i = 0; i < renderers.Length; i++)
			{
				if(renderers[i].sortingOrder != 0)
				{
					nonZeroOrderRendererList.Add(renderers[i]);
				}
			}
			
			UIPanel[] panels = FindObjectsOfType(typeof(UIPanel)) as UIPanel[];
			for(int i = 0; i < panels.Length; i++)
			{
				if(panels[i].sortingOrder != 0)
				{
					nonZeroOrderPanelList.Add(panels[i]);
				}
			}
		}
	}
}
