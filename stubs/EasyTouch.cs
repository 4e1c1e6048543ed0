// Stand-in for the touch-gesture plug-in (EasyTouch, Gesture): the host moves one finger, and its
// movement becomes swipe events. src/Finger.cs is one of the plug-in's own files.
using UnityEngine;

public class Gesture
{
	/// <summary>The main direction of the whole swipe so far.</summary>
	public EasyTouch.SwipeType swipe;

	/// <summary>The move since the last event, in pixels.</summary>
	public Vector2 deltaPosition;
}

public class EasyTouch
{
	public enum SwipeType
	{
		None,
		Left,
		Right,
		Up,
		Down
	}

	public enum GestureType
	{
		None,
		Swipe
	}

	public delegate void SwipeHandler (Gesture gesture);

	public static event SwipeHandler On_SwipeStart, On_Swipe, On_SwipeEnd;

	static Vector2 start, last;

	/// <summary>The host's finger goes down at a screen point, in pixels.</summary>
	public static void FingerDown (Vector2 point)
	{
		start = last = point;
		Input.mousePosition = point;
		On_SwipeStart?.Invoke (new Gesture ());
	}

	public static void FingerMove (Vector2 point)
	{
		var gesture = new Gesture { swipe = Direction (point), deltaPosition = new Vector2 (point.x - last.x, point.y - last.y) };
		last = point;
		Input.mousePosition = point;
		On_Swipe?.Invoke (gesture);
	}

	public static void FingerUp ()
	{
		On_SwipeEnd?.Invoke (new Gesture { swipe = Direction (last) });
	}

	static SwipeType Direction (Vector2 point)
	{
		float dx = point.x - start.x, dy = point.y - start.y;
		if (dx == 0 && dy == 0)
			return SwipeType.None;
		if (Mathf.Abs (dx) >= Mathf.Abs (dy))
			return dx > 0 ? SwipeType.Right : SwipeType.Left;
		return dy > 0 ? SwipeType.Up : SwipeType.Down;
	}
}
