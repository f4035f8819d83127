/*
 * Keeps a child label showing ShopButtonController's buyable item count. The label is set once at
 * Start, then again whenever shop items refresh or the coin or gem amount changes.
 */
using UnityEngine;

public class EnterShopButton : MonoBehaviour {
    private UILabel _countLabel;

    void Awake()
    {
        _countLabel = transform.FindChild("ItemCountLabel").gameObject.GetComponent<UILabel>();
    }
	// Use this for initialization
	void Start () {
        RegisterDelegates();
        OnItemRefreshed();
	}

    void RegisterDelegates()
    {
        // Removing each handler before adding it keeps it subscribed once, even if registration
        // runs more than once.
        ShopButtonController.Instance.onItemRefreshed -= OnItemRefreshed;
        ShopButtonController.Instance.onItemRefreshed += OnItemRefreshed;
        GameDataCenter.Instance.BribelixData.bribelixDynamic.onCoinChanged -= OnCoinOrGemChanged;
        GameDataCenter.Instance.BribelixData.bribelixDynamic.onCoinChanged += OnCoinOrGemChanged;
        GameDataCenter.Instance.BribelixData.bribelixDynamic.onGemChanged -= OnCoinOrGemChanged;
        GameDataCenter.Instance.BribelixData.bribelixDynamic.onGemChanged += OnCoinOrGemChanged;
    }

    public void OnItemRefreshed()
    {
        _countLabel.text = "" + ShopButtonController.Instance.BuyableItemCount;
    }

    /// <summary>
    /// The new amount is ignored, because a coin or gem change only needs the buyable items
    /// recounted.
    /// </summary>
    public void OnCoinOrGemChanged(int newAmount)
    {
        _countLabel.text = "" + ShopButtonController.Instance.BuyableItemCount;
    }
}
