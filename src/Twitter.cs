/*
 * Hands Share on to the TwitterShareAndroid component on the same object.
 */
using UnityEngine;

public class Twitter : MonoBehaviour {

	public void Share(){
		gameObject.GetComponent<TwitterShareAndroid>().Share();
	}
}
