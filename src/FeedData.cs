/*
 * Holds one food row as raw imported fields and, after ConvertToGameData, as the nested MoveParam
 * and StaticData objects the rest of the game reads. Each conversion creates fresh objects, copies
 * and parses the raw fields into them, turns up to two mutation body and rate pairs into
 * MutatePair entries, and loads the sprite through FeedDataCenter.GetFeedSprite. FeedDataCenter
 * runs this conversion on every entry before indexing by staticData.ID, so staticData is null
 * until then.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FeedData
{
	[System.Serializable]
	public class MoveParam
	{
		public float Duration = 2.0f;
		public float StartX;
		public float EndX;
		public float StartY;
		public float EndY;
		/// <summary>
		/// -1 is only the default; ConvertToGameData always overwrites both ratios with maxY and
		/// minY.
		/// </summary>
		public float MaxYRatio = -1;
		public float MinYRatio = -1;
		public string OnFinishFunction = string.Empty;
		public string OnFinishFunctionParam = string.Empty;
	}
	
	[System.Serializable]
	public class StaticData
	{
		public string Name = string.Empty;
		public string ID = string.Empty;
		public string Description = string.Empty;
		public Sprite Image = null;
		public Color Tint = Color.white;
		public string Function = string.Empty;
		public string FunctionParam = string.Empty;
		public float Probability = 1.0f;
		public string defaultBodyID = string.Empty;

		public float SpawnInterval;
		public float SpawnVariation;
		public int GrowUpCount;
		public int GrowPoint;

		public List<MutatePair> Mutations = null;
	}

	[System.Serializable]
	public class MutatePair
	{
		public string bodyID;
		public float mutationRate;
	}
	
	public MoveParam moveParam = null;
	public StaticData staticData = null;

	// *** RAW DATA
	public string path = string.Empty;
	public string id;				
	public string TEXT_name;		
	public string TEXT_description;
	public int rarityRate;		
	public string duration;			
	public string durationVariation;
	public float maxY;				
	public float minY;				
	public string function;		
	public string parameter;			
	public float FunctionDuration;
	public string function2;		
	public string parameter2;			
	public float FunctionDuration2;
	public string hitbodyfunction;
	public string hitbodyparameter;
	public float hitbodyduration;
	
	public float spawnInterval;
	public float spawnVariation;
	public float SizeMin;			
	public float SizeMax;
    public string img;				
	public string size;
	public int growAmount;
	public string Body;
	public string mutationBodyA;
	public string mutationRateA;
	public string mutationBodyB;
	public string mutationRateB;
	public int GrowPoint;


	[ExecuteInEditMode]
	public void ConvertToGameData()
	{
		moveParam = new MoveParam();
		
		float dura;
		// Duration keeps its 2.0 default when the raw string does not parse, e.g. empty or "abc";
		// "3.5" gives 3.5.
		if (float.TryParse (this.duration, out dura))
		{
			this.moveParam.Duration = dura;
		}
		
		this.moveParam.MaxYRatio = this.maxY;
		this.moveParam.MinYRatio = this.minY;
		this.moveParam.OnFinishFunction = this.function;
		this.moveParam.OnFinishFunctionParam = this.parameter;
		
		this.staticData = new StaticData();
		this.staticData.Name = this.TEXT_name;
		this.staticData.Description = this.TEXT_description;
		this.staticData.GrowUpCount = this.growAmount;
		this.staticData.ID = this.id;
		this.staticData.defaultBodyID = this.Body;

		// A new list replaces any earlier mutations, so converting again does not pile up entries.
		this.staticData.Mutations = new List<MutatePair>();
		MutatePair newMutate;
		// A body beginning with "/" marks an unused slot and adds nothing; any other non-null body
		// needs mutationRateA to parse as a float, or float.Parse throws and conversion stops
		// partway.
		if (this.mutationBodyA != null && !this.mutationBodyA.StartsWith("/"))
		{
			newMutate = new MutatePair();
			newMutate.bodyID = this.mutationBodyA;
			newMutate.mutationRate = float.Parse(this.mutationRateA);
			this.staticData.Mutations.Add(newMutate);
		}
		
		if (this.mutationBodyB != null && !this.mutationBodyB.StartsWith("/"))
		{
			newMutate = new MutatePair();
			newMutate.bodyID = this.mutationBodyB;
			newMutate.mutationRate = float.Parse(this.mutationRateB);
			this.staticData.Mutations.Add(newMutate);
		}
		
		this.staticData.SpawnInterval = this.spawnInterval;
		this.staticData.SpawnVariation = this.spawnVariation;
		
		this.staticData.GrowPoint = this.GrowPoint;
		
		// A null or empty img leaves Image at its default null, and Resources.Load also yields
		// null when no sprite exists at that path.
		if(this.img != null && this.img.Length > 0)
		{
			this.staticData.Image = FeedDataCenter.GetFeedSprite(this.img);
		}
	}
}
