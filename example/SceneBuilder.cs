// The host's part: builds the objects that the game's Unity scene holds (names, children, components, inspector links),
// with every root inactive until all is linked, then wakes the roots in order, as a scene load does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class SceneBuilder
{
	static readonly List<GameObject> roots = new List<GameObject>();

	public static void BuildScene()
	{
		Resources.RegisterPlaceholder("Audio/", typeof(AudioClip));
		BuildPrefabs();
		BuildTitle();
		BuildGame();
		BuildGrowth();
		BuildFeed();
		BuildData();
		BuildSheetFetcher();
		BuildMenuParts();
		BuildSocial();
		BuildTouch();
		BuildCut();
		BuildShopParts();
		BuildPlatform();
		BuildTools();
		foreach (var root in roots) root.SetActive(true);
	}

	// A prefab: an inactive object built by `build` and registered for Resources.Load at resourcePath.
	public static GameObject Prefab(string resourcePath, Action<GameObject> build)
	{
		var go = new GameObject(resourcePath.Substring(resourcePath.LastIndexOf('/') + 1));
		go.SetActive(false);
		build(go);
		Resources.Register(resourcePath, go);
		return go;
	}

	// The object at PATH under root (made when missing); "" is root itself.
	public static GameObject Obj(GameObject root, string path)
	{
		var t = root.transform;
		foreach (var name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
		{
			var child = t.Find(name);
			if (child == null)
			{
				child = new GameObject(name).transform;
				child.SetParent(t, false);
			}
			t = child;
		}
		return t.gameObject;
	}
	public static T Add<T>(GameObject root, string path) where T : Component { return Obj(root, path).AddComponent<T>(); }
	public static UILabel Label(GameObject root, string path, string text = "")
	{
		var label = Add<UILabel>(root, path);
		label.text = text;
		return label;
	}

	// A tween as the scene holds it: at rest (disabled) until the code plays it.
	public static T Tween<T>(string path) where T : UITweener { return Tween<T>(Obj(path)); }
	public static T Tween<T>(GameObject go) where T : UITweener
	{
		var tween = go.AddComponent<T>();
		tween.enabled = false;
		return tween;
	}

	// The object at PATH, made (with its parents) when missing; a new root stays inactive until the scene wakes.
	public static GameObject Obj(string path)
	{
		var parts = path.Split('/');
		var root = roots.FirstOrDefault(r => r.name == parts[0]);
		if (root == null)
		{
			root = new GameObject(parts[0]);
			root.SetActive(false);
			roots.Add(root);
		}
		return Obj(root, string.Join("/", parts.Skip(1)));
	}

	public static T Add<T>(string path) where T : Component { return Obj(path).AddComponent<T>(); }
	public static T Get<T>(string path) where T : Component { return Obj(path).GetComponent<T>(); }
	public static T Find<T>() where T : Component { return roots.SelectMany(r => r.GetComponentsInChildren<T>(true)).First(); }

	public static UILabel Label(string path, string text = "")
	{
		var label = Add<UILabel>(path);
		label.text = text;
		return label;
	}

	// A button as NGUI's scene holds it: a collider for the touch, and UIButton.onClick wired to the handler.
	public static UIButton Button(string path, MonoBehaviour target, string method) { return Button(Obj(path), target, method); }
	public static UIButton Button(GameObject go, MonoBehaviour target, string method)
	{
		if (go.GetComponent<Collider>() == null) go.AddComponent<BoxCollider>();
		var button = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
		if (target != null) button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	public static void Inactive(string path) { Obj(path).SetActive(false); }
}
