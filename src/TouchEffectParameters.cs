using System;
using UnityEngine;

/// <summary>
/// Параметры эффекта нажатия кнопки: масштаб при нажатии и затухающее покачивание (wobble) после него.
/// </summary>
[Serializable]
public class TouchEffectParameters
{
	public Vector3 initialScale = Vector3.zero;
	public Vector3 selectedScale = new Vector3(0.9f, 0.9f, 1f);
	public Vector3 extraScale = new Vector3(1.15f, 1.15f, 1f);
	public float duration = 0.35f;

	/// <summary>t - доля времени эффекта (0..1), scale - на входе пиковый размер (начальный * extraScale), на выходе текущий.</summary>
	public bool WobbleReaction(float t, ref Vector3 scale)
	{
		Vector3 start = new Vector3(scale.x / extraScale.x, scale.y / extraScale.y, scale.z / extraScale.z);
		if (t >= 1f)
		{
			scale = start;
			return false;
		}
		float w = Mathf.Sin(Mathf.Max(t, 0f) * Mathf.PI * 3f) * (1f - t);
		scale = start + (scale - start) * w;
		return true;
	}
}
