using UnityEngine;

/// <summary>
/// Puts this object's particles on the sorting layer particleLayer at order particleOrder.
/// </summary>
public class ParticleLayerChanger : MonoBehaviour
{
	public string particleLayer;
	public int particleOrder;

	public void Reset()
	{
	}
}
