// Stand-in for iTween's iTweenPath: a named list of nodes, registered while enabled so GetPath finds it by name.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	private static readonly Dictionary<string, iTweenPath> _paths = new Dictionary<string, iTweenPath>();

	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	void OnEnable()
	{
		_paths[pathName] = this;
	}

	void OnDisable()
	{
		if (_paths.ContainsKey(pathName) && _paths[pathName] == this) _paths.Remove(pathName);
	}

	public static Vector3[] GetPath(string requestedName)
	{
		iTweenPath path;
		if (requestedName != null && _paths.TryGetValue(requestedName, out path) && path != null)
			return path.nodes.ToArray();
		Debug.Log("iTween: no path named " + requestedName);
		return null;
	}
}
