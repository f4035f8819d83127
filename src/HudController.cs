using UnityEngine;

/// <summary>
/// HUD root that other scripts reach through Instance; it resolves the food counter, mask and grow
/// bar once in Awake.
/// </summary>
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
        // Only the first instance is kept; a later copy still builds its own references but is
        // never returned by Instance.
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
        _eatenHud = transform.FindChild("FoodEatenPanel").gameObject.GetComponent<EatenHudController>();
        mask = transform.FindChild("MaskPanel").gameObject.GetComponent<Mask>();

        // The grow bar sits under a sibling ScorePanel, so this object must be parented next to it
        // or the lookup throws.
        growBarGauge = transform.parent.FindChild("ScorePanel").FindChild("GrowBarPanel").gameObject.GetComponent<gaugeUI>();
    }
    #endregion

    #region Public Interface

    public void SetGrowBar(int currentAmount, int maxAmount)
    {
        growBarGauge.SetBar(currentAmount, maxAmount);
    }

    public void SetEatenCount(FeedData eatenFeedData, int count, int maxCount)
    {
        // The counter is keyed by the feed's static ID, so eatenFeedData and its staticData must
        // be non-null.
        _eatenHud.SetFeedItemCount(eatenFeedData.staticData.ID, count, maxCount);
    }

    public void SetMaxSlotCount(int count)
    {
    }

	/// <summary>
	/// CD is not used; only the index is passed on.
	/// </summary>
	public void PushGrowUPCD(int index, float CD)
	{
		GrowUPCDStart (index);
	}

	public void DeleteGrowUPCD(int index)
	{
	}

    public void AddGrowUpCDSlot(int count)
    {
    }

	public void GrowUPCDStart(int index)
	{
	}

	public void GrowUPCDFinish(int index)
    {
    }

    public void ShowClock()
    {
    }

    public void HideClock()
    {
    }

    [HideInInspector]
    public Mask mask;
    [HideInInspector]
    public EatGauge eatGauge;
    [HideInInspector]
    public gaugeUI growBarGauge;

    private EatenHudController _eatenHud;
    #endregion
}
