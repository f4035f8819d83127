/*
 * Gives other code one entry point to the heads-up display. In Awake it keeps the first instance
 * as Instance and finds its child widgets by name. Its public methods then pass grow-bar values,
 * eaten counts and grow-up cooldown changes on to those widgets. The cooldown calls update two
 * widgets together: GrowUpCD holds the timers and BodyCDStatus holds the slot state. Both
 * therefore get the same slot counts and the same indices.
 */
using UnityEngine;

public class HudController : MonoBehaviour
{
    #region MonoBehaviour
    private static HudController _instance = null;
    public static HudController Instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        // Only the first instance becomes Instance. Later copies still build their references but
        // can't be reached through Instance.
        if (_instance == null)
        {
            _instance = this;
        }

        BuildObjReference();
    }

    // Use this for initialization
    void Start()
    {

    }
    #endregion

    #region Implementation
    private void BuildObjReference()
    {
        // Children are found by exact name, so if FoodEatenPanel or MaskPanel is renamed,
        // FindChild returns null and this line throws.
        _eatenHud = transform.FindChild("FoodEatenPanel").gameObject.GetComponent<EatenHudController>();
        mask = transform.FindChild("MaskPanel").gameObject.GetComponent<Mask>();

        // The grow bar sits under the parent's ScorePanel, not under this object, so this lookup
        // depends on the parent's layout.
        growBarGauge = transform.parent.FindChild("ScorePanel").FindChild("GrowBarPanel").gameObject.GetComponent<gaugeUI>();
        _bodyCDStatus = GetComponentInChildren<BodyCDStatus>();
        _growUpCD = GetComponentInChildren<GrowUpCD>();
    }
    #endregion

    #region Public Interface

    public void SetGrowBar(int currentAmount, int maxAmount)
    {
        growBarGauge.SetBar(currentAmount, maxAmount);
    }

    public void SetEatenCount(FeedData eatenFeedData, int count, int maxCount)
    {
        _eatenHud.SetFeedItemCount(eatenFeedData.staticData.ID, count, maxCount);
    }

    public void SetMaxSlotCount(int count)
    {
        _bodyCDStatus.SetMaxCDSlot(count);
        _growUpCD.SetMaxCDSlot(count);
    }

	/// <summary>
	/// Pushes the timer first, then marks the same index as active in BodyCDStatus.
	/// </summary>
	public void PushGrowUPCD(int index, float CD)
	{
		_growUpCD.PushCD(index, CD);
		GrowUPCDStart (index);
	}

	public void DeleteGrowUPCD(int index)
	{
		// Goes through GrowUPCDFinish, which removes the timer and clears the slot state in one
		// step.
		GrowUPCDFinish(index);
	}

    public void AddGrowUpCDSlot(int count)
    {
        _bodyCDStatus.AddMaxCDSlot(count);
        _growUpCD.AddMaxCDSlot(count);
    }

	public void GrowUPCDStart(int index)
	{
		_bodyCDStatus.SetSlotState(index, true);
	}

	public void GrowUPCDFinish(int index)
    {
        _growUpCD.RemoveCD(index);
        _bodyCDStatus.SetSlotState(index, false);
    }

    public void ShowClock()
    {
        _bodyCDStatus.ShowClock();
    }

    public void HideClock()
    {
        _bodyCDStatus.HideClock();
    }

    [HideInInspector]
    public Mask mask;
    [HideInInspector]
    public EatGauge eatGauge;
    [HideInInspector]
    public gaugeUI growBarGauge;

    private EatenHudController _eatenHud;
    private BodyCDStatus _bodyCDStatus;
    private GrowUpCD _growUpCD;
    #endregion
}
