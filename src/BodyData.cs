/*
 * Holds one body type's static settings, its localized texts and its sprite. The three text
 * properties build a localization key from `id` plus a fixed suffix. `ConvertToGameData` turns the
 * serialized `img` name into a loaded sprite and resets the combo ratio list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BodyData
{
	public string id = string.Empty;
	public Sprite Image;
	public Color Tint = Color.white;
	public float growingTime;
	public int sellingPrice;
	public int Rarity;
	public int index = -1;
	public int Length = 1;

	public string img;
	public string imgSoil;
	public int old;
	public string RateUs;
	
	
	public string Combo2;
	public string Combo3;
	public string Combo4;
	public string Combo5;
	
	public List<float> _comboBonusRatio;
	
	/// <summary>
	/// Key is `id + "_name"`. Returns an empty string while no LocalizationManager instance exists,
	/// for example in the editor before the scene runs.
	/// </summary>
	public string TEXT_name
	{
		get
		{
			if(LocalizationManager.Instance == null)
			{
				return string.Empty;
			}
			return LocalizationManager.Instance.GetText(id + "_name");
		}
	}

	public string TEXT_deep
	{
		get
		{
			if(LocalizationManager.Instance == null)
			{
				return string.Empty;
			}
			return LocalizationManager.Instance.GetText(id + "_deep");
		}
	}

	public string TEXT_description
	{
		get
		{
			if(LocalizationManager.Instance == null)
			{
				return string.Empty;
			}
			return LocalizationManager.Instance.GetText(id + "_description");
		}
	}

	[ExecuteInEditMode]
	public void ConvertToGameData()
	{
		if(_comboBonusRatio == null)
		{
			_comboBonusRatio = new List<float>();
		}

		_comboBonusRatio.Clear();
		
		Debug.Log("Convert gamedata: " + id);
		if(img != null && img.Length > 0)
		{
			Image = BodyDataCenter.GetBodySprite(img);
		}
		
	}

	/// <summary>
	/// Runs the conversion lazily on first access, so reading this also reloads the sprite.
	/// </summary>
	public List<float> ComboBonusRatio
	{
		get
		{
			if(_comboBonusRatio == null)
			{
				ConvertToGameData();
			}

			return _comboBonusRatio;
		}
	}
}
