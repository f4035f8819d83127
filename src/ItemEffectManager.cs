/*
 * Applies item effects by name. After a successful purchase it sends the item's Function string as
 * a Unity message to this object, so a method of that name, such as MutationRate or EquipHat,
 * receives the ItemData. Removing an effect sends Function plus _Unequipped. Timed items are
 * tracked in two parallel saved lists of IDs and expiry times. A once-per-second check removes
 * expired entries, sends the unequip message and raises the expire callback. Stat effects add to
 * and subtract from counters in dynamicData.
 */
using UnityEngine;

public class ItemEffectManager : MonoBehaviour {
    private static ItemEffectManager _instance = null;
    public static ItemEffectManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public delegate void OnItemStartEffect(ItemData item);
    public OnItemStartEffect onItemStartEffect;
    public delegate void OnItemExpireEffect(ItemData item);
    public OnItemExpireEffect onItemExpireEffect;

    /// <summary>
    /// These running bonuses are raised and lowered by the stat handlers, so each equip and unequip
    /// of the same item must pair up for them to cancel out.
    /// </summary>
    public ItemEffectDynamicData dynamicData = new ItemEffectDynamicData();

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

	// Use this for initialization
	void Start () {
        RegisterDelegates();
	}

    public void RegisterDelegates()
    {
        NewShopController.Instance.onItemBought -= OnItemEffect;
        NewShopController.Instance.onItemBought += OnItemEffect;
    }

    public void OnItemEffect(NewShopData shopData, NewShopController.EBuyResult result)
    {
        if (!NewShopController.IsPurchaseSuccess(result))
        {
            return;
        }
        Debug.Log("Item effect: " + shopData.id);
        ItemData data = GameDataCenter.Instance.CommonItemData.itemDataDict[shopData.id];
        Debug.Log("call func: " + data.Function);
        // Items with a time are rentals: they also start the once-per-second expiry check, which
        // takes the effect off again.
        if (data.Time > 0)
        {
            // The IsInvoking check keeps a single repeating check running, however many rentals
            // start.
            if (!IsInvoking("CheckItemExpiration"))
            {
                InvokeRepeating("CheckItemExpiration", 0, 1);
            }
        }
        // DontRequireReceiver means a Function with no matching method is ignored without error.
        gameObject.SendMessage(data.Function, data, SendMessageOptions.DontRequireReceiver);
    }

    public void OnItemLoseEffect(ItemData _commonItemData)
    {
        Debug.Log("call func: " + _commonItemData.Function);
        if (_commonItemData.Time > 0)
        {
            // Rented IDs and expiry times are matched by index, so both lists must stay the same
            // length and order.
            int index = GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemID.IndexOf(_commonItemData.id);
            // An item that is not in the rental list has nothing to end.
            if (index < 0)
            {
                return;
            }
            // Ending a rental sets its expiry to now so the next check removes it, sends its
            // "_Unequipped" message and fires the expire callback.
            GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemExpireTime[index] = Time.realtimeSinceStartup;
            if (!IsInvoking("CheckItemExpiration"))
            {
                InvokeRepeating("CheckItemExpiration", 0, 1);
            }
        }
        else
        {
            // Items without a time are unequipped immediately rather than through the expiry
            // check.
            gameObject.SendMessage(_commonItemData.Function + "_Unequipped", _commonItemData, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void CheckItemExpiration()
    {
        if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemExpireTime == null
            || GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemExpireTime.Count == 0)
        {
            // With no rentals left, the repeating check stops itself until the next rental or
            // rental end starts it again.
            CancelInvoke("CheckItemExpiration");
            return;
        }
        // Walking backwards keeps the remaining lower indices valid while entries are removed.
        for (int i = GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemExpireTime.Count - 1; i >= 0; i--)
        {
            // Expiry times are compared with realtimeSinceStartup, which counts seconds since the
            // app started.
            if (GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemExpireTime[i] <= Time.realtimeSinceStartup)
            {
                string itemID = GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemID[i];
                GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemExpireTime.RemoveAt(i);
                GameDataCenter.Instance.BribelixData.bribelixDynamic.data.rentingShopItemID.RemoveAt(i);
                ItemData data = GameDataCenter.Instance.CommonItemData.itemDataDict[itemID];
                // The unequip message and callback go out only after both list entries are
                // removed, so handlers see the updated rental lists.
                gameObject.SendMessage(data.Function + "_Unequipped", data, SendMessageOptions.DontRequireReceiver);
                if (onItemExpireEffect != null)
                {
                    onItemExpireEffect(data);
                }
            }
        }
    }

/// =========================================
/// Item effect
/// ========================================
    public void MutationRate(ItemData _currentCommonItemData)
    {
        Debug.Log("MutationRate: " + _currentCommonItemData.Parameter);
        // Parameter must parse as an integer; for example, a parameter of 10 raises the bonus from
        // 0 to 10, and the matching unequip lowers it back to 0.
        dynamicData.mutationRateDicePlus += int.Parse(_currentCommonItemData.Parameter);
    }

    public void MutationRate_Unequipped(ItemData _currentCommonItemData)
    {
        Debug.Log("MutationRate Unequipped: " + _currentCommonItemData.Parameter);
        dynamicData.mutationRateDicePlus -= int.Parse(_currentCommonItemData.Parameter);
    }

    public void MoldValue(ItemData _currentCommonItemData)
    {
        Debug.Log("MoldValue: " + _currentCommonItemData.Parameter);
        // Works like MutationRate, but on the mold value bonus.
        dynamicData.moldValuePlus += int.Parse(_currentCommonItemData.Parameter);
    }

    public void MoldValue_Unequipped(ItemData _currentCommonItemData)
    {
        Debug.Log("MoldValue Unequipped: " + _currentCommonItemData.Parameter);
        dynamicData.moldValuePlus -= int.Parse(_currentCommonItemData.Parameter);
    }

    public void EquipHat(ItemData _currentCommonItemData)
    {
        BribelixEquip.Instance.SetHat(_currentCommonItemData.Parameter);
    }

    public void EquipHat_Unequipped(ItemData _currentCommonItemData)
    {
    }

    public void EquipGlass(ItemData _currentCommonItemData)
    {
        BribelixEquip.Instance.SetGlass(_currentCommonItemData.Parameter);
    }

    public void EquipGlass_Unequipped(ItemData _currentCommonItemData)
    {
    }

    public void ChangeProgPack(ItemData _currentCommonItemData)
    {
        // The saved food pattern ID is switched first so that the spawner refetches its level
        // pattern using the new ID. No ChangeProgPack_Unequipped method exists, so its unequip
        // message has no receiver.
        GameDataCenter.Instance.BribelixData.bribelixDynamic.data.currentFoodPatternID = _currentCommonItemData.Parameter;
        FeedSpawnController.Instance.FetchCurrentLevelPattern();
    }
}

/// <summary>
/// Holds the stat bonuses as public serializable fields, so they appear in the Unity inspector.
/// </summary>
[System.Serializable]
public class ItemEffectDynamicData
{
    public int mutationRateDicePlus;
    public int moldValuePlus;
}
