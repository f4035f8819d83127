using UnityEngine;

/// <summary>
/// The component on each flying food: it flies along its MoveParam and reports the end of the flight.
/// </summary>
public class FoodFly : MonoBehaviour
{
	public delegate void OnFlyComplete(GameObject fly);
	public OnFlyComplete onFlyComplete;

	public FeedData feedData;

	public bool isFlying;

	public void StartFlying(FeedData.MoveParam moveParam)
	{
	}

	public void Hide()
	{
	}

	public void HitNonMouthCollider()
	{
	}
}
