/*
 * Raises the saved maximum growing body count by a number parsed from a string, and adds that many
 * growing cooldown slots to the HUD.
 */
using UnityEngine;

public class MaxGrowingSlot : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    public void SLOT_UP(string numberStr)
    {
        Debug.Log("Increase growing body");
        int number = int.Parse(numberStr);
        GameDataCenter.Instance.BribelixData.bribelixDynamic.data.maxGrowingBody += number;
        HudController.Instance.AddGrowUpCDSlot(number);
    }
}
