/*
 * Snaps the camera between eating and soil mode based on its height. OnPress handles a release in
 * eating mode. CheckCameraStop runs on the CameraStopDetector stop event in the other modes, and
 * CheckAfterSpringFinish applies the same height test as a public entry point.
 */
using UnityEngine;

public class CameraSnap : MonoBehaviour {
    
    public float SNAP_THRESHOLD_TO_SOIL = -250f;
    public float SNAP_TREHSFOLD_TO_EATING = 500;
    public float SNAP_CHECK_INTERVAL_TO_EATING = 0.2f;
    public float SNAP_CHECK_DELAY_AFTER_STOP = 1f;
    
    private UICamera _uiCamera;
    private float _lastCameraY;

    // Use this for initialization
    void Start()
    {
        _uiCamera = NGUITools.FindInParents<UICamera>(this.gameObject);
        _uiCamera.gameObject.GetComponent<CameraStopDetector>().onCameraStopMoving -= CheckCameraStop;
        // Removing the handler before adding it prevents a double subscription.
        _uiCamera.gameObject.GetComponent<CameraStopDetector>().onCameraStopMoving += CheckCameraStop;
    }

    public void OnDrag(Vector2 delta)
    {
    }

    public void OnPress(bool isPressed)
    {
        if (isPressed || CameraMover.Instance.isScrolling) {
            return;
        }

        if (CameraMover.Instance.cameraMode == CameraMover.ECameraMode.Eating) {
            _uiCamera.gameObject.GetComponent<UIDraggableCamera>().Press(true);
            // The release position is projected by subtracting the current momentum. At y -200
            // with momentum.y 100 this gives -300, which is below -250, so soil mode starts;
            // otherwise the camera scrolls back to the top.
            if (TouchDetect.Instance.ControlCamera.transform.localPosition.y - _uiCamera.gameObject.GetComponent<UIDraggableCamera>().currentMomentum.y < SNAP_THRESHOLD_TO_SOIL) {
                CameraMover.Instance.cameraMode = CameraMover.ECameraMode.Soil;
            } else {
                CameraMover.Instance.ScrollToTop();
            }
        }
    }
    
    public void CheckCameraStop() {
        if (CameraMover.Instance.cameraMode == CameraMover.ECameraMode.Eating || CameraMover.Instance.cameraMode == CameraMover.ECameraMode.Menu) {
            return;
        }
        
        // The camera snaps to eating mode once it is at least SNAP_TREHSFOLD_TO_EATING above the
        // ground top; with the ground top at y -1000, that means y -500 or higher.
        if (TouchDetect.Instance.ControlCamera.transform.localPosition.y >= CameraMover.Instance.cameraGroundTop.localPosition.y + SNAP_TREHSFOLD_TO_EATING) {
            _uiCamera.gameObject.GetComponent<UIDraggableCamera>().Press(true);
            // isScrolling is cleared first because SetCameraMode ignores mode changes while it is
            // set.
            CameraMover.Instance.isScrolling = false;
            CameraMover.Instance.cameraMode = CameraMover.ECameraMode.Eating;
            CancelInvoke("CheckCameraStop");
        } else {
            _lastCameraY = TouchDetect.Instance.ControlCamera.transform.localPosition.y;
        }
    }
    
    public void CheckAfterSpringFinish() {
        _uiCamera.gameObject.GetComponent<UIDraggableCamera>().Press(true);
        if (TouchDetect.Instance.ControlCamera.transform.localPosition.y >= CameraMover.Instance.cameraGroundTop.localPosition.y + SNAP_TREHSFOLD_TO_EATING) {
            if (CameraMover.Instance.cameraMode != CameraMover.ECameraMode.Eating) {
                CameraMover.Instance.cameraMode = CameraMover.ECameraMode.Eating;
            } else {
                // When already in eating mode, the camera is only tweened back to the top, without
                // locking input.
                CameraMover.Instance.ScrollToTopWithoutLocking();
            }
        } else {
            CameraMover.Instance.cameraMode = CameraMover.ECameraMode.Soil;
        }
    }
}
