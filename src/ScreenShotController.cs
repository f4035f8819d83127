/*
 * Captures the screen for sharing and shows a preview of it. Show logs an analytics event, hides
 * root and shows a frame with the character's name. After two 0.1 s Invoke steps it captures
 * through TakeShot, then hides the frame and shows root again. TakeShot hides the listed objects
 * and renders targetCamera into a small render texture, which becomes the preview. It also writes
 * that image as a PNG under persistentDataPath, which ShareFacebook later reads. Setting
 * isTakeShot triggers one capture on the next frame.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class ScreenShotController : MonoBehaviour {

    private static ScreenShotController _instance;
    
    public List<GameObject> objToBeDisabledWhileCapturing;
    
    public Camera mainScreenCamera;

    public GameObject root;
    public GameObject frame;
    public UITexture preview;
    public UILabel nameLabel;
    
    private int WIDTH = 160;
    private int HEIGHT = 284;

    public int resWidth = 400;
    public int resHeight = 300;

	public bool isTakeShot;
    
    private bool _isShow;
   
    private List<GameObject> _objToBeReDisplayed = new List<GameObject>();
    
    public static ScreenShotController Instance
    {
        get{
            return _instance;
        }
    }

    void Awake() {
        if (_instance == null) {
            _instance = this;
        }
    }
    
	void Update() {	
		if (isTakeShot) {
         	// The flag is cleared before the capture, so each set produces exactly one shot.
         	isTakeShot = false;
			TakeShot (SHARE_PIC_NAME);
		}
    }
    
    public void Show() {
        // Repeated Show calls are ignored until Hide resets _isShow.
        if (_isShow) {
            return;
		}

        FlurryController.Instance.paramDict.Clear();
        // The logged length is bodyCount plus one, so 3 bodies log "4".
        FlurryController.Instance.paramDict["Length"] = (BodyController.Instance.bodyCount + 1).ToString();
        FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Press_Icon_Screenshot.ToString(), FlurryController.Instance.paramDict);

        _isShow = true;
        root.SetActive(false);

        frame.SetActive(true);
        nameLabel.text = GameDataCenter.Instance.BribelixData.bribelixDynamic.data.Name;

        Invoke("DelayShot", 0.1f);
    }

    public void DelayShot()
    {
        AudioManager.Instance.Play(AudioManager.ESFXType.CameraShot);
		TakeShot(SHARE_PIC_NAME);
        Invoke("DelayShow", 0.1f);
    }

    public void DelayShow()
    {
        frame.SetActive(false);
        root.SetActive(true);
    }
    
    public void Hide() {
        _isShow = false;
        root.SetActive(false);
    }

    public void ShareFacebook()
    {
        // Record the hat & eyes for analyzing
        FlurryController.Instance.paramDict.Clear();
        FlurryController.Instance.paramDict["Hat, Eye"] = BribelixEquip.Instance.currentHatName + ", " + BribelixEquip.Instance.currentGlassName;
        FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Screenshot_Share_Fb.ToString(), FlurryController.Instance.paramDict);

        // This reads the file written by the last TakeShot; File.ReadAllBytes throws if no capture
        // has been saved yet.
        Byte[] fileData = File.ReadAllBytes(Application.persistentDataPath + "/"  + SHARE_PIC_NAME);
        Facebook.instance.postImage(fileData, LocalizationManager.Instance.GetText("Share_Snapshot_Fb"), null);
    }

    public void ShareTwitter()
    {
        // Record the hat & eyes for analyzing
        FlurryController.Instance.paramDict.Clear();
        FlurryController.Instance.paramDict["Hat, Eye"] = BribelixEquip.Instance.currentHatName + ", " + BribelixEquip.Instance.currentGlassName;
        FlurryController.Instance.logEventWithParameters(FlurryController.EEventTiming.Screenshot_Share_Twitter.ToString(), FlurryController.Instance.paramDict);
    }

	public Camera targetCamera;
	public int offsetX;
	public int offsetY;
	public int readOffsetX;
	public int readOffsetY;
	public int textureX;
	public int textureY;
	
	public int rtX;
	public int rtY;
	
	public int rw;
	public int rh;
    
    private static string SHARE_PIC_NAME = "ScreenShotRT.png";
	
	public void TakeShot(string picName) {
		_objToBeReDisplayed.Clear();
        for (int i = 0; i < objToBeDisabledWhileCapturing.Count; i++) {
            // Only objects that are active now are hidden and remembered, so objects that were
            // already inactive stay inactive after the capture.
            if (objToBeDisabledWhileCapturing[i].activeInHierarchy) {
                objToBeDisabledWhileCapturing[i].SetActive(false);
                _objToBeReDisplayed.Add(objToBeDisabledWhileCapturing[i]);
            }
        }
        
        // The public rw and rh are overwritten with the fixed 160 x 284 size on every shot.
        rw = WIDTH;
        rh = HEIGHT;
     	Debug.Log("rw: rh: " + rw + ", " + rh);
		RenderTexture rt = new RenderTexture(rw, rh, 24);
		targetCamera.targetTexture = rt;
		Texture2D screenShot = new Texture2D(rw, rh, TextureFormat.RGB24, false);
		targetCamera.Render();
		// ReadPixels copies from RenderTexture.active, so rt is made active after rendering and
		// before reading. Both targets are cleared afterwards so that later rendering and reads no
		// longer use rt.
		RenderTexture.active = rt;
		screenShot.ReadPixels(new Rect(0, 0, rw, rh), 0, 0);
		targetCamera.targetTexture = null;
		RenderTexture.active = null;
		// The previous preview render texture is destroyed, and rt is kept as the new preview
		// instead of being released here.
		Destroy(preview.mainTexture as RenderTexture);
		preview.mainTexture = rt;
		byte[] bytes = screenShot.EncodeToPNG();
		Destroy(screenShot);
		string filename = picName;
		// Every shot overwrites the same file name in persistentDataPath.
		System.IO.File.WriteAllBytes(Application.persistentDataPath + "/" + filename, bytes);
		Debug.Log(string.Format("Took screenshot to: {0}", filename));

        for (int i = 0; i < _objToBeReDisplayed.Count; i++) {
            _objToBeReDisplayed[i].SetActive(true);
        }
	}
}
