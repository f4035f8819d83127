using UnityEngine;

/// <summary>
/// Turns the SpriteRenderers under this object into UI2DSprites with the same sprites.
/// </summary>
public class SpriteRenderer2UI2DSprite : MonoBehaviour
{
	public void ScanSpriteRenderer()
	{
	}

	public void Transform2UI2DSprite()
	{
	}
}
