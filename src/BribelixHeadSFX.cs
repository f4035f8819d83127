/*
 * Maps each head effect type to a child object of the same name and dispatches start and finish
 * requests for those effects. Awake claims the static Instance only if none is set yet, then
 * builds the name-to-child lookup, so SetSFX and FinishSFX rely on Awake having run. ICE is passed
 * on to its child by SendMessage, while MUSHROOM, RUBY and FASTGROW only show a localized warning
 * in a fixed colour. Ticking isTest in the Inspector fires testType once on the next frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BribelixHeadSFX : MonoBehaviour
{
    public enum EHeadSFX
    {
        ICE = 0,
        MUSHROOM,
        RUBY,
        FASTGROW,

        /// <summary>
        /// MAX is the count of real entries and bounds the loop in BuildSFXDict, so new types go
        /// above it.
        /// </summary>
        MAX,

    }

    public EHeadSFX testType = EHeadSFX.ICE;
    public bool isTest = false;

    private Dictionary<string, GameObject> _SFXDict = new Dictionary<string, GameObject>();

    private static BribelixHeadSFX _instance = null;
    public static BribelixHeadSFX Instance {
        get { return _instance; }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }

        BuildSFXDict();
    }

    private void Update()
    {
        if (isTest)
        {
            // Cleared before the call so each tick of isTest fires the effect only once.
            isTest = false;
            SetSFX(testType, null);
        }
    }

    private void BuildSFXDict()
    {
        for (int i = 0; i < (int)EHeadSFX.MAX; ++i)
        {
            // A type with no matching child gets no dictionary entry, so StartIce and EndIce need
            // a child named ICE.
            if (transform.FindChild(((EHeadSFX)i).ToString()) != null)
            {
                _SFXDict[((EHeadSFX)i).ToString()] = transform.FindChild(((EHeadSFX)i).ToString()).gameObject;
            }
        }
    }
    

    public void SetSFX(EHeadSFX sfxType, Hashtable param)
    {
        switch (sfxType)
        {
            case EHeadSFX.ICE:
                StartIce(param);
                break;
            case EHeadSFX.MUSHROOM:
                WarningController.Instance.ShowWarningMsg(LocalizationManager.Instance.GetText("Food_Mushroom"), Color.magenta);
                break;
            case EHeadSFX.RUBY:
                WarningController.Instance.ShowWarningMsg(LocalizationManager.Instance.GetText("Food_Ruby"), Color.red);
                break;
            case EHeadSFX.FASTGROW:
                WarningController.Instance.ShowWarningMsg(LocalizationManager.Instance.GetText("Food_FastGrow"), Color.red);
                break;

        }
    }

    /// <summary>
    /// Only ICE has a finish action; the other types end without doing anything here.
    /// </summary>
    public void FinishSFX(EHeadSFX sfxType, Hashtable param)
    {
        switch (sfxType)
        {
            case EHeadSFX.ICE:
                EndIce();
                break;
            case EHeadSFX.MUSHROOM:
                break;
            case EHeadSFX.RUBY:
                break;

        }
    }

    private void StartIce(Hashtable param)
    {
        Debug.Log("StartIce");
        // With DontRequireReceiver, a child with no Cast handler is passed over quietly, while the
        // Finish call below uses Unity's default of requiring a receiver.
        _SFXDict[EHeadSFX.ICE.ToString()].SendMessage("Cast", param, SendMessageOptions.DontRequireReceiver);
    }

    private void EndIce()
    {
        _SFXDict[EHeadSFX.ICE.ToString()].SendMessage("Finish");
    }
}
