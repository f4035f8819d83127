/*
 * Gives the sprite its own material built from the Custom/SpriteFlashColor shader and the sprite's
 * texture. Each frame, flashAmount is copied into the shader's _FlashAmount property, but only
 * when it has changed.
 */
using UnityEngine;

public class BodyMaskFlash : MonoBehaviour {

    public float flashAmount;
    public Material flashSpriteMaterial;

    private SpriteRenderer _renderer;
    private float _lastFlashAmount;

    // Use this for initialization
    void Awake()
    {
        _renderer = gameObject.GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        PrepareMaterial();
    }

    // Update is called once per frame
    void Update () {
        if (Mathf.Approximately(_lastFlashAmount, flashAmount) == false)
        {
            flashSpriteMaterial.SetFloat("_FlashAmount", flashAmount);
            _lastFlashAmount = flashAmount;
        }
    }

    public void PrepareMaterial()
    {
        // Without a renderer or a sprite, no material is made and the renderer keeps its current
        // one.
        if (_renderer == null || _renderer.sprite == null) return;

        flashSpriteMaterial = new Material(Shader.Find("Custom/SpriteFlashColor"));
        flashSpriteMaterial.mainTexture = _renderer.sprite.texture;
        _renderer.material = flashSpriteMaterial;
    }
}
