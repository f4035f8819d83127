using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// The component on each flying food: it flies along its MoveParam and reports the end of the flight.
/// The flight is a HOTween tween of the transform, so HOTween.Pause (the growing sequence) holds it in
/// the air. Its speed is the pattern's SpeedMultiplier times the food speed factor of the moment it
/// starts, so 5 s at a factor of 2 crosses in 2.5 s.
/// </summary>
public class FoodFly : MonoBehaviour
{
	/// <summary>
	/// A food that hits the head outside the mouth flies this far back and down over BOUNCE_DURATION.
	/// </summary>
	public const float BOUNCE_DISTANCE = 150f;
	public const float BOUNCE_DURATION = 0.5f;

	public delegate void OnFlyComplete(GameObject fly);
	public OnFlyComplete onFlyComplete;

	public FeedData feedData;

	public bool isFlying;

	private bool _isBouncing;

	/// <summary>
	/// 1 flying right, -1 flying left; the bounce goes the other way.
	/// </summary>
	private float _direction = 1f;

	/// <summary>
	/// The values are read at once: moveParam belongs to the food's shared FeedData, which the next
	/// spawn of the same food overwrites.
	/// </summary>
	public void StartFlying(FeedData.MoveParam moveParam)
	{
		isFlying = true;
		_isBouncing = false;
		// HeadCollision turns the collider off when it takes the food; a pooled food flies again.
		collider.enabled = true;

		float speed = GameDataCenter.Instance.BribelixData.bribelixDynamic.data.currentFoodSpeedFactor;
		if (FeedSpawnController.Instance.currentPatternData != null && FeedSpawnController.Instance.currentPatternData.SpeedMultiplier > 0)
		{
			speed *= FeedSpawnController.Instance.currentPatternData.SpeedMultiplier;
		}

		_direction = moveParam.EndX >= moveParam.StartX ? 1f : -1f;

		HOTween.Kill(transform);
		transform.localPosition = new Vector3(moveParam.StartX, moveParam.StartY, 0);
		HOTween.To(transform, moveParam.Duration / speed, new TweenParms()
		           .Prop("localPosition", new Vector3(moveParam.EndX, moveParam.EndY, 0))
		           .Ease(EaseType.Linear)
		           .OnComplete(OnFlyEnd));
	}

	/// <summary>
	/// Takes an eaten food out of play: no more collisions, and back to the pool through onFlyComplete.
	/// </summary>
	public void Hide()
	{
		HOTween.Kill(transform);
		collider.enabled = false;
		OnFlyEnd();
	}

	/// <summary>
	/// Bounces off the head: the flight stops and the food drops back the way it came, then returns to
	/// the pool. A food already bouncing, or back in the pool, is left alone.
	/// </summary>
	public void HitNonMouthCollider()
	{
		if (!isFlying || _isBouncing)
		{
			return;
		}
		_isBouncing = true;
		collider.enabled = false;

		AudioManager.Instance.Play(AudioManager.ESFXType.FoodHitBody);

		HOTween.Kill(transform);
		HOTween.To(transform, BOUNCE_DURATION, new TweenParms()
		           .Prop("localPosition", transform.localPosition + new Vector3(-_direction * BOUNCE_DISTANCE, -BOUNCE_DISTANCE, 0))
		           .Ease(EaseType.EaseOutExpo)
		           .OnComplete(OnFlyEnd));
	}

	void OnFlyEnd()
	{
		isFlying = false;
		_isBouncing = false;

		if (onFlyComplete != null)
		{
			onFlyComplete(gameObject);
		}
	}
}
