/*
 * Holds a shared dictionary of BodyCutBonus entries keyed by string, reached through Instance,
 * which the first object to wake claims.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComboBonusManager : MonoBehaviour {

    public Dictionary<string, BodyCutBonus> bodyBonusDict = new Dictionary<string, BodyCutBonus>();

    private static ComboBonusManager _instance = null;

    public static ComboBonusManager Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }
}
