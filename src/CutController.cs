/*
 * Plays the slash effect on a body part and then performs the cut after a delay. Awake creates two
 * effect prefabs from Resources as hidden children on this object's layer. ShowSlash records the
 * gesture and body name, places and restarts the slash animation, shows the close-up effect, turns
 * off dragging and schedules DealSlash after CUT_SFX_DURATION seconds. DealSlash hides the
 * close-up and asks BodyController to cut the body; if that returns false, the gesture's drag
 * offset is sent to the touch controller as OnDrag.
 */
using UnityEngine;
using Parse;
using P31RestKit;

public class CutController : MonoBehaviour {
    private const string CUT_SFX_PATH = "Art/SfxCut";
    private const string CUT_CLOSE_UP_PATH = "Art/Other/Sfx_CloseUp";
    private const float CUT_SFX_DURATION = 3f;
    private const float HIDE_SLASH_TIME = 1f;

    private GameObject _cutSFX;
    private GameObject _closeUpSfx;

    private Gesture _currentGesture;
    private string _currentBodyName;

    public Vector3 closeUpOffset;
    public Camera uiCamera;

    void Awake()
    {
        BuildObjReference();
        GenerateCutSfx();
    }
    
	void Start () 
    {
	
	}

    void GenerateCutSfx()
    {
        _cutSFX = Instantiate(Resources.Load(CUT_SFX_PATH)) as GameObject;
        _cutSFX.transform.parent = transform;
        _cutSFX.transform.localPosition = Vector3.zero;
        _cutSFX.transform.localScale = Vector3.one;
        _cutSFX.layer = gameObject.layer;
        // Setting the root layer alone leaves its children on their own layers, so SetChildLayer
        // carries the layer down to the whole effect.
        NGUITools.SetChildLayer(_cutSFX.transform, _cutSFX.layer);
        _cutSFX.SetActive(false);

        _closeUpSfx = Instantiate(Resources.Load(CUT_CLOSE_UP_PATH)) as GameObject;
        _closeUpSfx.transform.parent = transform;
        _closeUpSfx.transform.localPosition = Vector3.zero;
        _closeUpSfx.transform.localScale = Vector3.one;
        _closeUpSfx.layer = gameObject.layer;
        NGUITools.SetChildLayer(_closeUpSfx.transform, _closeUpSfx.layer);
        _closeUpSfx.SetActive(false);
    }

    void BuildObjReference()
    {
        
    }

    public void ShowSlash(Gesture gesture, string bodyName)
    {
        Debug.Log("ShowSlash: " + bodyName);

        _currentGesture = gesture;
        _currentBodyName = bodyName;
        
        // bodyName must be an integer in text form, because int.Parse throws on anything else.
        Transform bodyPos = BodyController.Instance.GetBodyPosition(int.Parse(bodyName));
        if (bodyPos != null)
        {
            // The world position puts the effect at the body's height with x and z at zero, then
            // local y is raised by half the picture height; for example, a picture height of 200
            // lifts it by 100 local units.
            _cutSFX.transform.position = new Vector3(0, bodyPos.position.y, 0);
            _cutSFX.transform.localPosition = new Vector3(_cutSFX.transform.localPosition.x,
                                                            _cutSFX.transform.localPosition.y + BodyController.Instance.GetBodyPicSize(int.Parse(bodyName)).y / 2 + 0,
                                                                _cutSFX.transform.localPosition.z);
        }
        
        _cutSFX.SetActive(true);
        // Disabling and re-enabling the Animator, then playing from normalized time 0, restarts
        // the clip from its first frame even if an earlier slash is still running.
        _cutSFX.GetComponent<Animator>().enabled = false;
        _cutSFX.GetComponent<Animator>().enabled = true;
        _cutSFX.GetComponent<Animator>().SetBool("play", true);
        _cutSFX.GetComponent<Animator>().Play("Base Layer.Anim_Sfx_Cut", -1, 0);

        //move closeup sfx to center
        _closeUpSfx.transform.localPosition = new Vector3(closeUpOffset.x, 
                                                            TouchDetect.Instance.ControlCamera.transform.localPosition.y + FeedController.Instance.actualResolution.y/2 + closeUpOffset.y, 
                                                                closeUpOffset.z);
        _closeUpSfx.SetActive(true);
        
        Invoke("DealSlash", CUT_SFX_DURATION);

        // DealSlash does not turn dragging back on.
        TouchDetect.Instance.canDrag = false;
    }

    public void DealSlash()
    {
        _closeUpSfx.SetActive(false);

        if (BodyController.Instance.CutBody(_currentBodyName))
        {
            
        }
        else
        {
            // The offset is the drag distance from the gesture's start to its current position;
            // for example, a start of (100,50) and a position of (160,80) give (60,30).
            Vector2 pos = _currentGesture.Position - _currentGesture.StartPosition;
            InputController.Instance.touchController.gameObject.SendMessage("OnDrag", pos, SendMessageOptions.DontRequireReceiver);
        }
    }
}
