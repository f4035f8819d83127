/*
 * Raises start and stop events for its object's movement by comparing the local position between
 * consecutive frames.
 */
using UnityEngine;

public class CameraStopDetector : MonoBehaviour {
	
	public delegate void OnCameraStartMoving();
    public OnCameraStartMoving onCameraStartMoving;
    public delegate void OnCameraStopMoving();
    public OnCameraStopMoving onCameraStopMoving;
	
	private Vector3 _lastPosition;
	private bool _isMoving;
	
	public float THRESHOLD = 5f;
	
	void Awake () {
		_lastPosition = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		float distanceDiff = Vector3.Distance(_lastPosition, transform.localPosition);
		if (!_isMoving) {
			if (distanceDiff > THRESHOLD) {
				_isMoving = true;
                if (onCameraStartMoving != null) {
                    onCameraStartMoving();
                }
			}
		} else {
			// Moving more than THRESHOLD in one frame starts movement and moving less ends it;
			// exactly THRESHOLD keeps the current state. Because the distance is measured per
			// frame, the result depends on frame rate.
			if (distanceDiff < THRESHOLD) {
				_isMoving = false;
                if (onCameraStopMoving != null) {
                    onCameraStopMoving();
                }
			}
		}
		
		_lastPosition = transform.localPosition;
	}
}
