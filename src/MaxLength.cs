/*
 * Adds an amount given as a numeric string to the stored maximum body length.
 */
using UnityEngine;

public class MaxLength : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void LENGTH_UP(string numberStr){
		Debug.Log("Increase body length");
		int number = int.Parse(numberStr);
		GameDataCenter.Instance.BribelixData.bribelixDynamic.data.maxBodyLength += number;
	}
}
