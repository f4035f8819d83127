/*
 * Spawns food objects that fly horizontally across the screen and handles what happens when a
 * flight ends or the food is eaten. Objects come from FoodPoolController's pool. On Start it works
 * out a screen width scaled to the NGUI UIRoot's active height. It then reads the flight bounds
 * from the local positions of the MinX, MaxX, MinY and MaxY children under a FlyBound child, so
 * GenerateFly needs Start to have run first. Finished flights go back to the pool. Eaten food goes
 * to FoodFunctionController or BodyController, depending on its function string.
 */
using UnityEngine;

public class FeedController : MonoBehaviour {
	public const float FLY_OVER_OFFSET = 100f;
	
	/// <summary>
	/// Set by the first FeedController to wake; any later instance leaves it unchanged.
	/// </summary>
	private static FeedController _instance = null;
	public static FeedController Instance {
		get {
			return _instance;
		}
	}
	
	public string FLY_PREFAB_PATH = "Food/Prefab/";
	public string DEFAULT_FOOD_TYPE = "Fly";
	
	private float _leftX;
	private float _rightX;
	
	private float _minY;
	private float _maxY;
	
	private float _minX;
	private float _maxX;
	
	private Transform _flyBoundRoot;
	
	public Vector2 actualResolution;
	
	// Use this for initialization
	void Awake () {
		if (_instance == null)
		{
			_instance = this;
		}
		
	}
	
	void Start () {
		DetectResolution();
		
		BuildObjReference();
		
		SetYBound();
	}
	
	private void BuildObjReference()
	{
		_flyBoundRoot = transform.FindChild("FlyBound");
	}
	
	private void DetectResolution()
	{
		UIRoot uiAttachedRoot = NGUITools.FindInParents<UIRoot>(transform);
		// Scales the pixel width by the same factor that maps pixel height to the UI's active
		// height, e.g. a 1920x1080 screen with activeHeight 640 gives 1920 * (640 / 1080) ≈
		// 1137.8.
		float screenWidth = Screen.width * (uiAttachedRoot.activeHeight / (float)Screen.height);
		
		Debug.Log("Screen resolution: " + screenWidth + "*" + uiAttachedRoot.activeHeight);
		
		actualResolution.x = screenWidth;
		actualResolution.y = uiAttachedRoot.activeHeight;
		
		// Half the scaled width on each side of zero, e.g. -568.9 and 568.9 for the 1137.8 width
		// above.
		_leftX = -screenWidth / 2.0f;
		_rightX = screenWidth / 2.0f;
	}
	
	private void SetYBound()
	{
		_minY = _flyBoundRoot.FindChild("MinY").localPosition.y;
		_maxY = _flyBoundRoot.FindChild("MaxY").localPosition.y;
		
		_minX = _flyBoundRoot.FindChild("MinX").localPosition.x;
		_maxX = _flyBoundRoot.FindChild("MaxX").localPosition.x;
	}
	
	public bool GenerateFly(FeedData data)
	{
		// A negative fixedY sends GenerateFly down the random-height branch.
		return GenerateFly(data, -1.0f);
	}
	
	/// <summary>
	/// Flights are always horizontal: X runs from the MinX to the MaxX marker, and EndY is always
	/// set equal to StartY.
	/// </summary>
	public bool GenerateFly(FeedData data, float fixedY)
	{
		GameObject flyObj = FoodPoolController.Instance.GetPrefabFly(data);
		
		if (flyObj == null)
		{
			Debug.LogError("Generate fly failed! ");
			return false;
		}
	
		flyObj.name = data.img;
		
		FoodFly food = flyObj.GetComponent<FoodFly>();
		
		if (food == null)
		{
			food = flyObj.AddComponent<FoodFly>();
		}
		
		// Only logs; the new path below is still assigned and flying restarts.
		if (food.isFlying)
		{
			Debug.LogError("Error: try to re-assigned a path to a flying food");
		}
		
		data.moveParam.StartX = _minX;
		data.moveParam.EndX = _maxX;
		
		// Any fixedY of zero or less picks a random height, so a fixedY of exactly 0 is also
		// random rather than the bottom bound.
		if (fixedY <= 0) {
			float minY = _minY;
			float maxY = _maxY;
			
			// A negative ratio leaves that end of the range at the full bound. For example, with
			// bounds -200..200, MinYRatio 0.25 and MaxYRatio 0.75, the height is picked from
			// -100..100.
			if (data.moveParam.MinYRatio >= 0)
			{
				minY += (_maxY - _minY) * data.moveParam.MinYRatio;
			}
			
			if (data.moveParam.MaxYRatio >= 0)
			{
				maxY = _minY + (_maxY - _minY)* data.moveParam.MaxYRatio;
			}
			else
			{
				maxY = _maxY;
			}
			
			data.moveParam.StartY = Random.Range(minY, maxY);
			data.moveParam.EndY = data.moveParam.StartY;
		} else {
			// fixedY is a fraction of the vertical band, e.g. 0.5 with bounds -200..200 gives
			// StartY 0.
			data.moveParam.StartY = _minY + fixedY * (_maxY - _minY);
			data.moveParam.EndY = data.moveParam.StartY;
		}
		
		float size = Random.Range(data.SizeMin, data.SizeMax);
		
		flyObj.GetComponent<FoodFly>().onFlyComplete =  OnFlyComplete;
		flyObj.GetComponent<FoodFly>().feedData = data;
		
		flyObj.GetComponent<FoodFly>().StartFlying(data.moveParam);
		
		// The scale is a uniform random factor between SizeMin and SizeMax, applied after flying
		// starts.
		flyObj.transform.localScale = Vector3.one * size;
		
		return true;
	}
	
	public void OnFlyComplete(GameObject fly)
	{
		FoodPoolController.Instance.PutBackFly(fly);
	}
	
	public void OnFeedEaten(GameObject fly)
	{
		// Zero scale hides the food at once; the object itself is not returned to the pool here.
		fly.transform.localScale = Vector3.zero;
		
		FoodFly flyData = fly.GetComponent<FoodFly>();
		
		// A non-empty function string that does not start with "/" marks special food handled by
		// FoodFunctionController; everything else, including an empty function, feeds the body.
		if (!string.IsNullOrEmpty(flyData.feedData.function) && !flyData.feedData.function.StartsWith("/"))
		{
			FoodFunctionController.Instance.EatFunctionFood( flyData );
		}
		else
		{
			BodyController.Instance.OnFeedEaten(fly.GetComponent<FoodFly>());
		}
	}
}
