// Stand-in for TouchKit's TouchKit manager and TKRect: a hidden DontDestroyOnLoad object that each frame reads
// UnityEngine.Input (touches, else the left mouse button as one touch) and feeds the added gesture recognizers.
using System.Collections.Generic;
using UnityEngine;

public class TouchKit : MonoBehaviour
{
	static TouchKit instance;
	static bool mouseDown;
	static readonly List<TKAbstractGestureRecognizer> recognizers = new List<TKAbstractGestureRecognizer>();
	static readonly List<Touch> touches = new List<Touch>();

	public static void addGestureRecognizer(TKAbstractGestureRecognizer recognizer)
	{
		if (!instance)
		{
			var go = new GameObject("TouchKit");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<TouchKit>();
		}
		if (!recognizers.Contains(recognizer))
			recognizers.Add(recognizer);
	}

	public static void removeGestureRecognizer(TKAbstractGestureRecognizer recognizer) => recognizers.Remove(recognizer);

	public static void enabledGestureRecognizers(bool enabled)
	{
		foreach (var r in recognizers)
			r.enabled = enabled;
	}

	internal override void StandInTick()
	{
		touches.Clear();
		if (Input.touchCount > 0)
		{
			touches.AddRange(Input.touches);
			mouseDown = false;
		}
		else if (Input.GetMouseButtonDown(0) || mouseDown)
		{
			bool held = Input.GetMouseButton(0);
			var phase = !mouseDown ? TouchPhase.Began : held ? TouchPhase.Moved : TouchPhase.Ended;
			touches.Add(new Touch { fingerId = -1, position = Input.mousePosition, phase = phase });
			mouseDown = held;
		}
		foreach (var r in recognizers.ToArray())
			if (r.enabled && recognizers.Contains(r))
				r.StandInUpdate(touches);
	}

	internal static void StandInReset()
	{
		recognizers.Clear();
		instance = null;
		mouseDown = false;
	}
}

public struct TKRect
{
	readonly float x, y, width, height;

	public TKRect(float x, float y, float width, float height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	internal bool Contains(Vector2 point) => point.x >= x && point.x <= x + width && point.y >= y && point.y <= y + height;
}
