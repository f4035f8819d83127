/*
 * Maps path names to HOTween ease types and PathSpeed components, and GetPathByName passes
 * straight to iTweenPath.GetPath. Since it runs in edit mode, ticking scanPath in the inspector
 * rebuilds the ease list from child iTweenPath objects, all set to Linear, and appends their
 * PathSpeed components; ticking refreshEasetype rebuilds the lookup dictionaries, which Start also
 * builds. The first instance to wake becomes the static Instance.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class FoodPathData : MonoBehaviour 
{
	public List<FoodPath> pathEaseTypeList;
	public List<PathSpeed> pathSpeedList;

	public bool scanPath = false;
	public bool refreshEasetype = false;

	private Dictionary<string, FoodPath> _pathDict = new Dictionary<string, FoodPath>();
	private Dictionary<string, PathSpeed> _pathSpeedDict = new Dictionary<string, PathSpeed>();

	private static FoodPathData _instance = null;
	public static FoodPathData Instance
	{
		get
		{
			return _instance;
		}
	}
	
	void Awake()
	{
		if (_instance == null)
			_instance = this;
	}

	[ExecuteInEditMode]
	// Update is called once per frame
	void Update () 
	{
		// Each flag is cleared before acting, so one tick of the box runs the work once.
		if (scanPath)
		{
			scanPath = false;
			ScanPath();
		}
		if (refreshEasetype)
		{
			refreshEasetype = false;
			BuildDict();
		}
	}

	void Start()
	{
		BuildDict();
	}

	private void ScanPath()
	{
		iTweenPath[] tweenPaths = gameObject.GetComponentsInChildren<iTweenPath>();
		pathEaseTypeList = new List<FoodPath>();
		_pathSpeedDict.Clear();

		if (tweenPaths != null)
		{
			for(int i=0; i < tweenPaths.Length; ++i)
			{
				FoodPath tempPath = new FoodPath();
				tempPath.Name = tweenPaths[i].pathName;
				tempPath.easeType = Holoville.HOTween.EaseType.Linear;
				pathEaseTypeList.Add(tempPath);

				PathSpeed tempSpeed = tweenPaths[i].gameObject.GetComponent<PathSpeed>();
				if (tempSpeed != null)
				{
					// Appends to the existing pathSpeedList rather than a new list, and the
					// cleared speed dictionary is refilled only when BuildDict runs.
					pathSpeedList.Add(tempSpeed);
				}
			}
		}
	}

	private void BuildDict()
	{
		if (pathEaseTypeList == null || pathSpeedList == null)
			return;

		_pathDict.Clear();
		for(int i=0; i < pathEaseTypeList.Count; ++i)
		{
			_pathDict[pathEaseTypeList[i].Name] = pathEaseTypeList[i];
		}

		for (int i=0; i < pathSpeedList.Count; ++i)
		{
			if (pathSpeedList[i] != null)
			{
				_pathSpeedDict[pathSpeedList[i].pathName] = pathSpeedList[i];
			}
		}
	}

	public Vector3[] GetPathByName(string pathName)
	{
		return iTweenPath.GetPath(pathName);
	}

	public Holoville.HOTween.EaseType GetEaseTypeByName(string pathName)
	{
		if (_pathDict.ContainsKey(pathName))
		{
			return _pathDict[pathName].easeType;
		}
		else
		{
			// Unknown names fall back to Linear, while GetPathSpeedByName returns null instead.
			return Holoville.HOTween.EaseType.Linear;
		}
	}

	public PathSpeed GetPathSpeedByName(string pathName)
	{
		if (_pathSpeedDict.ContainsKey(pathName))
		{
			return _pathSpeedDict[pathName];
		}
		else
		{
			return null;
		}
	}
}
