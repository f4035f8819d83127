/// <summary>
/// The head's measures that HeadController reads from its parts at start: the mouth height and
/// the closed positions and scales that the mouth tweens open from.
/// </summary>
[System.Serializable]
public class BribelixTransformInfo
{
	public float MouthHeight;
	public float MinFaceY;
	public float MinLowerLipsY;
	public float MinMouthY;
	public float MinHeadMiddleScaleY;
	public float MaxHeadMiddleScaleY;
}
