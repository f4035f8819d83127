/*
 * Shows a badge counting newly collected body IDs. RefreshNumber hides the badge when the list is
 * empty. Otherwise it updates the label and flags any change in the count. The scale pop for that
 * change waits for the length-label tween to finish, and then OnTweenFinished plays it once and
 * clears the flag.
 */
using UnityEngine;

public class NewCollectionHint : MonoBehaviour
{
    public static NewCollectionHint _instance;
    public UI2DSprite BGSprite;
    public UILabel NumberLabel;
    public TweenScale tweenScale;

    private bool goTweenNumber = false;


    public static NewCollectionHint Instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    void Start()
    {
        LengthLabelLevelUpTween.Instance.onTweenFinish += OnTweenFinished;
    }

    public void OnCollectionChanged(int number)
    {

    }

    public void RefreshNumber()
    {
        Debug.Log("RefreshNumber");
        if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.newCollectionID.Count > 0)
        {
            BGSprite.enabled = true;
            NumberLabel.enabled = true;

            // Compares the label text with the new count as strings. Going from "2" to a count of
            // 3 flags a pop; an equal count does not.
            if(string.Compare(NumberLabel.text, GameDataCenter.Instance.BribelixData.bribelixDynamic.data.newCollectionID.Count.ToString()) != 0)
            {
                Debug.Log("Refresh number: " + NumberLabel.text + " -> " + GameDataCenter.Instance.BribelixData.bribelixDynamic.data.newCollectionID.Count);
                goTweenNumber = true;
            }
                
            NumberLabel.text = string.Empty + GameDataCenter.Instance.BribelixData.bribelixDynamic.data.newCollectionID.Count;
        }
        else
        {
            BGSprite.enabled = false;
            NumberLabel.enabled = false;
        }
    }

    // this method should be scheduled from code
    public void OnTweenFinished()
    {
        Debug.Log("OnTweenFinished: " + goTweenNumber);
        if (goTweenNumber)
        {
            goTweenNumber = false;

            if (tweenScale != null)
            {
                // Resetting the scale to from and enabling the tween makes every pop start from
                // the beginning.
                tweenScale.transform.localScale = tweenScale.from;
                tweenScale.enabled = true;
                tweenScale.ResetToBeginning();
                tweenScale.PlayForward();
            }
        }
    }
}
