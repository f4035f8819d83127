/*
 * Moves this indicator over half a second with HOTween to the soil position for a body length. It
 * uses the saved length record when a new record is set or a load completes, or testSetLength once
 * isTestSet is ticked in the inspector.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class BestIndicatorController : MonoBehaviour {
    public bool isTestSet;
    public int testSetLength;

    void Start() {
		// Removing before adding keeps the handler from being subscribed twice.
		BodyController.Instance.onBodyLengthNewRecord -= SetToNewRecord;
		BodyController.Instance.onBodyLengthNewRecord += SetToNewRecord;
		SaveDataCenter.Instance.onLoadComplete -= SetToNewRecord;
		SaveDataCenter.Instance.onLoadComplete += SetToNewRecord;
    }

    void OnDestroy() {
		BodyController.Instance.onBodyLengthNewRecord -= SetToNewRecord;
		SaveDataCenter.Instance.onLoadComplete -= SetToNewRecord;
    }

    void Update() {
        if (isTestSet) {
            isTestSet = false;
            MoveToLength(testSetLength);
        }
    }

    public void SetToNewRecord() {
		MoveToLength (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalLengthRecord);
    }

    public void MoveToLength(int newLength) {
        HOTween.To(transform, 0.5f, new TweenParms().Prop("position", GroundController.Instance.GetSoilFromLength(newLength).transform.position));
    }
}
