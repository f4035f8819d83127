/*
 * Holds the sprite and label slots that a tutorial popup prefab fills.
 */
using UnityEngine;

public class TutorialPopupContent : MonoBehaviour
{
	public UI2DSprite sprite;
	public UILabel text;
}
