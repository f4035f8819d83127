/*
 * Static helpers that destroy a transform's children, either all of them or only those whose names
 * start with a prefix.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public static class BribelixUtil
{
	public static void DeleteAllChildren(Transform target)
	{
		// The loop walks from the last index down, so the indices stay valid. Each child is
		// detached before Destroy, so childCount drops at once.
		for(int i = target.childCount - 1; i >= 0; i--)
		{
			GameObject child = target.GetChild(i).gameObject;
			target.GetChild(i).transform.parent = null;
			GameObject.Destroy(child);
		}
	}
	
	public static void DeleteAllChildrenWithPrefix(Transform target, string prefix)
	{
		for(int i = target.childCount - 1; i >= 0; i--)
		{
			if(target.GetChild(i).name.StartsWith(prefix))
			{
				GameObject child = target.GetChild(i).gameObject;
				target.GetChild(i).transform.parent = null;
				GameObject.Destroy(child);
			}
		}
	}
}
