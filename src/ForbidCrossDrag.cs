using UnityEngine;

/// <summary>
/// Marks the parent that receives the press and drag of the shop buttons under it.
/// </summary>
public class ForbidCrossDrag : MonoBehaviour
{
}
