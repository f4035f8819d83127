/*
 * Keeps a list of timing entries for the iTweenPath this component requires. Each PathSpeedElement
 * holds a delay, a HOTween ease type and a duration that defaults to one second.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

[RequireComponent(typeof(iTweenPath))]
[ExecuteInEditMode]
public class PathSpeed : MonoBehaviour {
    private iTweenPath _path;

    [HideInInspector]
    public string pathName = string.Empty;
    public List<PathSpeedElement> speed;

    void OnEnable() {
    }

    [ExecuteInEditMode]
    void Update() {
    }
}

[System.Serializable]
public class PathSpeedElement {
    public float delay;
    public EaseType easetype;
    public float duration = 1.0f;
}
