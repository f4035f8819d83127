/*
 * Turns a vertical drag of the camera in soil mode into release momentum. While a press is held,
 * Update samples the time and the camera's local position into a short queue. On release,
 * Calculate averages the per-frame movement of the recent samples. It then either hands a momentum
 * value to the draggable camera or, for a fast fling, starts a timed CameraMover scroll to the top
 * or the bottom. _isRecordingPosition links OnPress, Update and Calculate, and _isKeepMoving marks
 * a fling scroll that a new press can stop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraDraggingDynamicMomentum : MonoBehaviour
{
	
	private UIDraggableCamera _draggableCamera;
	private bool _isRecordingPosition = false;
	public int POSITION_QUEUE_CAPACITY = 4; // take average of the last POSITION_QUEUE_CAPACITY locations
	/// <summary>
	/// Each entry pairs Time.realtimeSinceStartup with the camera's local position in that frame.
	/// </summary>
	private Queue<KeyValuePair<float, Vector3>> _positionQueue;
	
	public float MOMENTUM_BASE = 20f;
	public float MOMENTUM_FACTOR = 10f;
	public float MOMENTUM_MIN = 100f;
	public float MOMENTUM_MAX = 1000f;
	public float SAMPLING_DURATION = 0.5f; // only record this duration of data
	
	private bool _isKeepMoving = false;
	private Vector2 _moveDelta;

	// Use this for initialization
	void Start () {
		_draggableCamera = TouchDetect.Instance.ControlCamera.gameObject.GetComponent<UIDraggableCamera>();
		_positionQueue = new Queue<KeyValuePair<float, Vector3>>(POSITION_QUEUE_CAPACITY);
	}
	
	void OnPress(bool isPressed)
	{
		if (isPressed) {
			// A press during a momentum scroll stops it in place instead of starting a new
			// recording; after one that ended on its own the flag and the duration are reset.
			if (_isKeepMoving && CameraMover.Instance.isScrolling) {
				_isKeepMoving = false;
				Holoville.HOTween.HOTween.Kill(_draggableCamera.transform);
				CameraMover.Instance.isScrolling = false;
				CameraMover.Instance.CAMERA_SCROLL_DURATION = CameraMover.CAMERA_SCROLL_DURATION_DEFAULT;
			} else {
				_isKeepMoving = false;
				CameraMover.Instance.CAMERA_SCROLL_DURATION = CameraMover.CAMERA_SCROLL_DURATION_DEFAULT;
				StartRecordPosition();
			}
		} else {
			Calculate();
		}
	}
	
	public void StartRecordPosition()
	{
		// Outside soil mode, or during a CameraMover scroll, this returns before the flag is set
		// or the queue is cleared.
		if (CameraMover.Instance.cameraMode != CameraMover.ECameraMode.Soil || CameraMover.Instance.isScrolling) {
			return;
		}
		_isRecordingPosition = true;
		_positionQueue.Clear();
	}
	
	public void Calculate()
	{
		// With fewer than two samples there is no movement to average, so the flag stays set and
		// Update keeps recording.
		if (!_isRecordingPosition || CameraMover.Instance.cameraMode != CameraMover.ECameraMode.Soil || _positionQueue == null || _positionQueue.Count <= 1) {
			return;
		}
		
		_isRecordingPosition = false;
		
		Vector3 finalDiff = Vector3.zero;
		
		KeyValuePair<float, Vector3>[] positionArr = _positionQueue.ToArray();
		Vector3[] posArr = new Vector3[positionArr.Length];
		
		// Only consecutive pairs whose samples both fall within SAMPLING_DURATION of the release
		// count. Releasing at 10.0 s with 0.5 gives 9.5, so a pair that includes a sample from 9.4
		// is skipped; after a longer pause count stays 0 and the previous momentum is left
		// unchanged.
		float samplingThreshold = Time.realtimeSinceStartup - SAMPLING_DURATION;
		float count = 0;
		
		posArr[0] = positionArr[0].Value;
		
		for (int i = 1; i < posArr.Length; i++) {
			posArr[i] = positionArr[i].Value;
			
			if (positionArr[i-1].Key < samplingThreshold || positionArr[i].Key < samplingThreshold) {
				continue;
			}
			finalDiff += (posArr[i] - posArr[i-1]);
			count++;
		}
		
		if (count == 0) {
			return;
		}
		
		finalDiff /= count;
		
		// Only the averaged y movement feeds momentum. With the defaults, samples at y 0, 10, 25,
		// 45 give (10+15+20)/3 = 15 and a momentum of (15+20)*10 = 350, which lies between MIN and
		// MAX and is passed on unchanged.
		float momentum = (Mathf.Abs(finalDiff.y) + MOMENTUM_BASE) * MOMENTUM_FACTOR;
		
		_isKeepMoving = false;
		
		// With the default values momentum is at least (0+20)*10 = 200, so this branch is only
		// reached after the tuning fields change.
		if (momentum < MOMENTUM_MIN) {
			momentum = 0f;
		} else if (momentum > MOMENTUM_MAX) {
			_isKeepMoving = true;
			momentum = 0f;
			float distanceToGround = _draggableCamera.transform.localPosition.y - GroundController.Instance.Stone.transform.localPosition.y;
			// Per-frame movement times 60 stands in for speed per second. A y of -100 gives -6000,
			// and 4500 units above the stone then gives a scroll duration of 0.75 s.
			float momentumPerSecond = finalDiff.y * 60;
			
			Holoville.HOTween.HOTween.Kill(_draggableCamera.transform);
			CameraMover.Instance.isScrolling = false;
			CameraMover.Instance.CAMERA_SCROLL_DURATION = CameraMover.CAMERA_SCROLL_DURATION_DEFAULT;
			
			_positionQueue.Clear();
			
			// The spring is disabled so it does not pull against the scroll tween.
			_draggableCamera.gameObject.GetComponent<SpringPosition>().enabled = false;
			
			if (finalDiff.y < 0) {
				// CAMERA_SCROLL_DURATION must be set before the call, because the tween reads it
				// when it is created.
				CameraMover.Instance.CAMERA_SCROLL_DURATION = Mathf.Abs(distanceToGround / momentumPerSecond);
				CameraMover.Instance.ScrollToBottom();
			} else {
				CameraMover.Instance.CAMERA_SCROLL_DURATION = Mathf.Abs(_draggableCamera.transform.localPosition.y / momentumPerSecond);
				CameraMover.Instance.ScrollToTop();
			}
		}
		
		_draggableCamera.momentumAmount = momentum;
	}
	
	// Update is called once per frame
	void Update () {
		// only record data while in soil mode
		if (CameraMover.Instance.cameraMode != CameraMover.ECameraMode.Soil) {
			return;
		}
		
		if (_isRecordingPosition) {
			if(_positionQueue.Count >= POSITION_QUEUE_CAPACITY) {
				_positionQueue.Dequeue();
			}
	        _positionQueue.Enqueue(new KeyValuePair<float, Vector3>(Time.realtimeSinceStartup, _draggableCamera.transform.localPosition));
		} else if (_isKeepMoving) {
		}
	}
	
	public void OnValueChangedByDebug() 
	{
		Debug.Log("OnValueChangedByDebug");
		
		// Each stored string must parse as a number; on other text Parse throws and the fields
		// after it keep their old values.
		POSITION_QUEUE_CAPACITY = int.Parse(PlayerPrefs.GetString("PQC"));
		MOMENTUM_BASE = float.Parse(PlayerPrefs.GetString("MB"));
		MOMENTUM_FACTOR = float.Parse(PlayerPrefs.GetString("MF"));
		MOMENTUM_MIN = float.Parse(PlayerPrefs.GetString("MMin"));
		MOMENTUM_MAX = float.Parse(PlayerPrefs.GetString("MMax"));
		
		Debug.Log("POSITION_QUEUE_CAPACITY: " + POSITION_QUEUE_CAPACITY);
		Debug.Log("MOMENTUM_BASE: " + MOMENTUM_BASE);
		Debug.Log("MOMENTUM_FACTOR: " + MOMENTUM_FACTOR);
		Debug.Log("MOMENTUM_MIN: " + MOMENTUM_MIN);
		Debug.Log("MOMENTUM_MAX: " + MOMENTUM_MAX);
	}
}
