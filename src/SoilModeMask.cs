using UnityEngine;

/// <summary>
/// This script manages the behaviour of the mask shown only when the
/// camera is looking for the soil state
/// </summary>
public class SoilModeMask : MonoBehaviour {
	
	private bool _isEnabled = false;
	public bool isEnabled {
		get {
			return _isEnabled;
		}
		set {
			if (_maskPanel != null) {
				_maskPanel.enabled = value;
			}
			
			_isEnabled = value;
		}
	}
	
	// Control the mask panel
	private UIPanel _maskPanel;
	
	/// <summary>
	/// Camera height where the mask is fully opaque at MAX_MASK_ALPHA.
	/// </summary>
	private float _minCameraY = 0;
	private float CAMERA_Y_RANGE = 500;
	private float MAX_MASK_ALPHA = 0.5f;
	
	// * System methods
	void Start () {
		
		_maskPanel = this.gameObject.GetComponent< UIPanel >();
		
		_minCameraY = CameraMover.Instance.cameraGroundTop.localPosition.y
				- TouchDetect.Instance.ControlCamera.gameObject.GetComponent< UIDraggableCamera >().momentumAmount;
		
	}
	
	
	void FixedUpdate() {
		
		if (_maskPanel == null || !_maskPanel.enabled) {
			return;
		}
		
		float curY = TouchDetect.Instance.ControlCamera.transform.localPosition.y;
		
		// Alpha fades linearly over CAMERA_Y_RANGE, e.g. 250 units above the minimum gives 0.25;
		// it is not clamped, so it goes negative higher up and above 0.5 lower down.
		_maskPanel.alpha = MAX_MASK_ALPHA * (1f - (curY - _minCameraY) / CAMERA_Y_RANGE);
		
	}
	
}
