/*
 * Keeps a label showing the player's total coins. Start subscribes RefreshMoney to coin changes
 * and draws the label once.
 */
using UnityEngine;

public class MoneyLabel : MonoBehaviour
{
    #region MonoBehavior
    // Use this for initialization
    void Start()
    {
        RegisterDelegate();
    }
    #endregion

    #region Public Interface
    public void RegisterDelegate()
    {
        GameDataCenter.Instance.BribelixData.bribelixDynamic.onCoinChanged -= RefreshMoney;
        GameDataCenter.Instance.BribelixData.bribelixDynamic.onCoinChanged += RefreshMoney;
        RefreshMoney(0);
    }

    public void RefreshMoney(int amount)
    {
        // Reads totalCoin instead of the amount argument, so the 0 passed at registration still
        // shows the real total.
        gameObject.GetComponent<UILabel>().text = string.Empty + GameDataCenter.Instance.BribelixData.bribelixDynamic.totalCoin;
    }
    #endregion
}
