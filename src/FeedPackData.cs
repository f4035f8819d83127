/*
 * Serializable food pack row whose ConvertToGameData rebuilds feedDataIDList from the four Food
 * slots, skipping null slots and those starting with "/", and loads the icon through
 * FeedPackDataCenter.GetFeedpackSprite when img is non-empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class FeedPackData
{
	#region data
	// *** Static data (importable through editor)
	public string id = string.Empty;
	public string TEXT_Name = string.Empty;
	public string TEXT_Description = string.Empty;

	public int index = 0;
    public string img;

	public string Food1;
	public string Food2;
	public string Food3;
	public string Food4;

	public Sprite Image = null;


	// *** Dynamic data
	public List<string> feedDataIDList = null;

	[ExecuteInEditMode]
	public void ConvertToGameData()
	{
		// A fresh list each call, so reconverting never duplicates IDs; order follows Food1 to
		// Food4, e.g. Food1 "a", Food2 "/x", Food3 "b" gives [a, b].
		this.feedDataIDList = new List<string>();
		
		if (this.Food1 != null && this.Food1.StartsWith("/") == false)
			this.feedDataIDList.Add(this.Food1);
		if (this.Food2 != null && this.Food2.StartsWith("/") == false)
			this.feedDataIDList.Add(this.Food2);
		if (this.Food3 != null && this.Food3.StartsWith("/") == false)
			this.feedDataIDList.Add(this.Food3);
		if (this.Food4 != null && this.Food4.StartsWith("/") == false)
			this.feedDataIDList.Add(this.Food4);
		if(this.img != null && this.img.Length > 0)
		{
			this.Image = FeedPackDataCenter.GetFeedpackSprite(this.img);
		}
	}
	#endregion
}
