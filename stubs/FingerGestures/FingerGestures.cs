// Stand-in for FingerGestures: swipe gesture data and a swipe recognizer that sends OnSwipe to its target.
using System;
using UnityEngine;

public static class FingerGestures
{
	[Flags]
	public enum SwipeDirection
	{
		Right = 1,
		Left = 2,
		Up = 4,
		Down = 8,
		Horizontal = Right | Left,
	}
}

public class Gesture
{
	public Vector2 StartPosition { get; set; }
	public Vector2 Position { get; set; }
}

public class SwipeGesture : Gesture
{
	public FingerGestures.SwipeDirection Direction { get; set; }
}

// The scene's swipe recognizer: the example's `swipe X0 Y0 X1 Y1` calls Swipe with screen pixels.
public class SwipeRecognizer : MonoBehaviour
{
	// Receiver of OnSwipe; its own GameObject when unset.
	public GameObject target;

	public void Swipe(Vector2 from, Vector2 to)
	{
		Vector2 move = to - from;
		if (move.x == 0f && move.y == 0f) return;
		SwipeGesture gesture = new SwipeGesture();
		gesture.StartPosition = from;
		gesture.Position = to;
		if (Mathf.Abs(move.x) >= Mathf.Abs(move.y))
			gesture.Direction = move.x > 0f ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left;
		else
			gesture.Direction = move.y > 0f ? FingerGestures.SwipeDirection.Up : FingerGestures.SwipeDirection.Down;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage("OnSwipe", gesture, SendMessageOptions.DontRequireReceiver);
	}
}
