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
		BuildTitle();
		BuildSheetFetcher();
		foreach (var root in roots) root.SetActive(true);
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
		var t = root.transform;
		foreach (var name in parts.Skip(1))
		{
			var child = t.Find(name);
			if (child == null)
			{
				child = new GameObject(name).transform;
				child.parent = t;
			}
			t = child;
		}
		return t.gameObject;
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
	public static UIButton Button(string path, MonoBehaviour target, string method)
	{
		var go = Obj(path);
		if (go.GetComponent<Collider>() == null) go.AddComponent<BoxCollider>();
		var button = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
		if (target != null) button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	public static void Inactive(string path) { Obj(path).SetActive(false); }
}
