// Stand-in for UnityEngine.Touch, TouchPhase and TouchType: one finger on the screen as Input reports it; fields settable so tests build touches.
namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum TouchType { Direct, Indirect, Stylus }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
		public TouchType type;
		public float pressure;
		public float altitudeAngle;
		public float azimuthAngle;
	}
}
