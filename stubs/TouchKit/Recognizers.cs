// Stand-in for TouchKit's gesture recognizers (TKAbstractGestureRecognizer, TKTapRecognizer, TKPanRecognizer,
// TKAnyTouchRecognizer), fed each frame by TouchKit with the touches of that frame, in screen pixels.
// Tap: one touch that starts inside boundaryFrame and ends within maxDuration seconds, never moving more than
// maxDeltaMovement pixels from where it began; a second finger cancels it. Pan: at least minimumNumberOfTouches
// touches whose centre moves minPanDistance pixels, then every move, then complete when the touches lift.
// Any-touch: entered when a touch comes down inside its frame while none was inside.
// The state enum TKGestureRecognizerState is the game's (src/AppEnums.cs, an assembly built after this one), so
// `state` is a TKGestureState: it holds the enum's number, converts from any enum and compares with the game's values.
using System;
using System.Collections.Generic;
using UnityEngine;

public struct TKGestureState
{
	internal static readonly TKGestureState Possible = new TKGestureState(0), Began = new TKGestureState(1),
		FailedOrEnded = new TKGestureState(2), RecognizedAndStillRecognizing = new TKGestureState(3), Recognized = new TKGestureState(4);
	readonly int value;

	TKGestureState(int value) { this.value = value; }
	public static implicit operator TKGestureState(Enum value) => new TKGestureState(Convert.ToInt32(value));
	public static bool operator ==(TKGestureState a, TKGestureState b) => a.value == b.value;
	public static bool operator !=(TKGestureState a, TKGestureState b) => a.value != b.value;
}

public abstract class TKAbstractGestureRecognizer
{
	public bool enabled = true;
	public TKGestureState state = TKGestureState.Possible;
	public TKRect? boundaryFrame;
	protected Vector2 location;

	public Vector2 touchLocation() => location;
	internal abstract void StandInUpdate(List<Touch> touches);
	protected bool Inside(Vector2 point) => boundaryFrame == null || boundaryFrame.Value.Contains(point);
	protected static bool Lifted(Touch touch) => touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
}

public class TKTapRecognizer : TKAbstractGestureRecognizer
{
	readonly float maxDuration, maxMovement;
	bool tracking;
	int finger;
	float startTime;
	Vector2 start;

	public TKTapRecognizer(float maxDurationForTapConsideration, float maxDeltaMovementForTapConsideration)
	{
		maxDuration = maxDurationForTapConsideration;
		maxMovement = maxDeltaMovementForTapConsideration;
	}

	public event Action<TKTapRecognizer> gestureRecognizedEvent;

	internal override void StandInUpdate(List<Touch> touches)
	{
		foreach (var t in touches)
		{
			if (t.phase == TouchPhase.Began)
			{
				if (tracking)
					Fail();
				else if (Inside(t.position))
				{
					tracking = true;
					finger = t.fingerId;
					start = t.position;
					startTime = Time.time;
					state = TKGestureState.Began;
				}
			}
			else if (tracking && t.fingerId == finger)
			{
				if (t.phase == TouchPhase.Canceled || (t.position - start).magnitude > maxMovement || Time.time - startTime > maxDuration)
					Fail();
				else if (t.phase == TouchPhase.Ended)
				{
					tracking = false;
					location = t.position;
					state = TKGestureState.Recognized;
					gestureRecognizedEvent?.Invoke(this);
					state = TKGestureState.Possible;
				}
			}
		}
	}

	void Fail()
	{
		tracking = false;
		state = TKGestureState.FailedOrEnded;
	}
}

public class TKPanRecognizer : TKAbstractGestureRecognizer
{
	readonly float minPanDistance;
	bool tracking;
	Vector2 start;
	public int minimumNumberOfTouches = 1;

	public TKPanRecognizer(float minPanDistance) { this.minPanDistance = minPanDistance; }

	public event Action<TKPanRecognizer> gestureRecognizedEvent;
	public event Action<TKPanRecognizer> gestureCompleteEvent;

	internal override void StandInUpdate(List<Touch> touches)
	{
		int count = 0;
		var sum = Vector2.zero;
		foreach (var t in touches)
			if (!Lifted(t) && (tracking || Inside(t.position)))
			{
				count++;
				sum += t.position;
			}
		bool recognized = state == TKGestureState.RecognizedAndStillRecognizing;
		if (count == 0 || count < minimumNumberOfTouches)
		{
			tracking = false;
			state = TKGestureState.FailedOrEnded;
			if (recognized)
				gestureCompleteEvent?.Invoke(this);
			state = TKGestureState.Possible;
			return;
		}
		var centre = sum / count;
		if (!tracking)
		{
			tracking = true;
			start = location = centre;
			state = TKGestureState.Began;
		}
		else if (recognized ? centre != location : (centre - start).magnitude >= minPanDistance)
		{
			location = centre;
			state = TKGestureState.RecognizedAndStillRecognizing;
			gestureRecognizedEvent?.Invoke(this);
		}
	}
}

public class TKAnyTouchRecognizer : TKAbstractGestureRecognizer
{
	public TKAnyTouchRecognizer(TKRect frame) { boundaryFrame = frame; }

	public event Action<TKAnyTouchRecognizer> onEnteredEvent;

	internal override void StandInUpdate(List<Touch> touches)
	{
		foreach (var t in touches)
			if (!Lifted(t) && Inside(t.position))
			{
				location = t.position;
				if (state != TKGestureState.RecognizedAndStillRecognizing)
				{
					state = TKGestureState.RecognizedAndStillRecognizing;
					onEnteredEvent?.Invoke(this);
				}
				return;
			}
		state = TKGestureState.Possible;
	}
}
