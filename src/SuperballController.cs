/*
 * Spends superballs from the saved count and shows that count on a label. When none are left, it
 * opens the social panel's gift request list instead.
 */
using UnityEngine;

public class SuperballController : MonoBehaviour {
    private static SuperballController _instance = null;          //The singleton

    public static SuperballController Instance {                //The static reference to the singleton
        get { return _instance; }                       //Returns the private reference variable, which has been defined in the if statement below
    }

    void Awake() {
        if (_instance == null) {
            _instance = this;
        }
    }

    public SocialPanel connectSocialPanel;
    public UILabel superballCountLabel;

    void Start() {
        UpdateSuperballCount();
    }

    public void TryUseSuperball() {
        // At zero or below no ball is spent, and the gift request list opens.
        if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalSuperball <= 0) {
            connectSocialPanel.OpenGiftReqList();
        } else {
            Debug.Log("Use superball");
            GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalSuperball--;
            UpdateSuperballCount();
        }
    }

    public void UpdateSuperballCount() {
        Debug.Log("UpdateSuperballCount: "+GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalSuperball); 
        // The label hides only at exactly zero; otherwise it shows the count, for example "3".
        if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalSuperball == 0) {
            superballCountLabel.gameObject.SetActive(false);
        } else {
            superballCountLabel.gameObject.SetActive(true);
            superballCountLabel.text =  "" + GameDataCenter.Instance.BribelixData.bribelixDynamic.data.totalSuperball;
        }
    }
    
}
