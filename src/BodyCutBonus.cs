/*
 * Combo data for a cut body; setting ExtraBonus also registers this component in
 * ComboBonusManager.bodyBonusDict under its GameObject's name.
 */
using UnityEngine;

public class BodyCutBonus : MonoBehaviour 
{
    public int ComboNumber;
    int _extraBonus;
    public int ExtraBonus
    {
        get
        {
            return _extraBonus;
        }
        set
        {
            _extraBonus = value;
			ComboBonusManager.Instance.bodyBonusDict[name] = this;
        }
    }
    public bool IsMaxCombo;
}
