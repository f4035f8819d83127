using UnityEngine;

/// <summary>
/// Scales the particle systems under this object to its scale.
/// </summary>
public class ParticleScaler : MonoBehaviour
{
	public void ScanParticle()
	{
	}

	public void ScaleParticle()
	{
	}
}
