/*
 * Shows collection progress on a child label as collected count over total body data entries,
 * caching both child labels once in Awake.
 */
using UnityEngine;

public class CollectionPanel : MonoBehaviour
{
    private UILabel _title;
    private UILabel _currentStatus;

    private void Awake()
    {
        _title = transform.FindChild("Title").gameObject.GetComponent<UILabel>();
        _currentStatus = transform.FindChild("Current").gameObject.GetComponent<UILabel>();
    }
    
    public void RefreshStatus()
    {
        // The leading empty string makes the counts concatenate as text, so 3 collected of 10
        // reads "3/10".
        _currentStatus.text = string.Empty + CollectionController.Instance.BodydataCollection.Count + "/" +
                              GameDataCenter.Instance.BodyData.BodyDataList.Count;
    }
}
