using UnityEngine;

/// <summary>
/// Turns the SpriteRenderers under this object into UI2DSprites with the same sprites, so that a body
/// drawn in world space shows inside an NGUI panel.
/// </summary>
public class SpriteRenderer2UI2DSprite : MonoBehaviour
{
	private SpriteRenderer[] _spriteRenderers;

	/// <summary>
	/// Gathers the renderers under this object, hidden ones included.
	/// </summary>
	public void ScanSpriteRenderer()
	{
		_spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
	}

	/// <summary>
	/// Puts a UI2DSprite beside each scanned renderer with its sprite, tint, order and size, then
	/// removes the renderer. An object that already has a UI2DSprite has it reused.
	/// </summary>
	public void Transform2UI2DSprite()
	{
		if(_spriteRenderers == null)
			return;
		
		for(int i = 0; i < _spriteRenderers.Length; i++)
		{
			SpriteRenderer spriteRenderer = _spriteRenderers[i];
			if(spriteRenderer == null)
				continue;
			
			UI2DSprite uiSprite = spriteRenderer.gameObject.GetComponent<UI2DSprite>();
			if(uiSprite == null)
				uiSprite = spriteRenderer.gameObject.AddComponent<UI2DSprite>();
			
			uiSprite.sprite2D = spriteRenderer.sprite;
			uiSprite.color = spriteRenderer.color;
			uiSprite.depth = spriteRenderer.sortingOrder;
			// The widget takes the size the sprite had in world units, so the body keeps its look.
			if(spriteRenderer.sprite != null)
			{
				uiSprite.width = Mathf.RoundToInt(spriteRenderer.sprite.bounds.size.x);
				uiSprite.height = Mathf.RoundToInt(spriteRenderer.sprite.bounds.size.y);
			}
			uiSprite.enabled = spriteRenderer.enabled;
			
			Destroy(spriteRenderer);
		}
		
		_spriteRenderers = null;
	}
}
