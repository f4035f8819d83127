/*
 * Holds a page number plus forward and backward menu types, both defaulting to MAX.
 */
using UnityEngine;

public class MenuTransition : MonoBehaviour {
	
	public int pageNumber;
	
	public MenuController.EMenuType forwardMenuType = MenuController.EMenuType.MAX;
	public MenuController.EMenuType backwardMenuType = MenuController.EMenuType.MAX;
}
