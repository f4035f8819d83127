/*
 * Base for effects: Cast and Finish do nothing until overridden, and two helpers switch every
 * direct child of the object on or off.
 */
using UnityEngine;
using System.Collections;

public class SFXBase : MonoBehaviour 
{
	public virtual void Cast(System.Collections.Hashtable paramTable)
	{

	}
	
	public virtual void Finish()
	{
		
	}
	
	public void InactiveAllChildren()
	{
		for (var i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	public void ActiveAllChildren()
	{
		for (var i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(true);
		}
	}
}
