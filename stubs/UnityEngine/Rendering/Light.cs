// Stand-in for UnityEngine.Light: the light's settings (nothing is lit).
namespace UnityEngine {
	/// <summary>
	/// Unity's Directional (1) and area types are absent here.
	/// </summary>
	public enum LightType { Spot = 0, Point = 2 }

	public sealed class Light : Behaviour {
		[SerializeField] LightType m_Type = LightType.Point;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] float m_Intensity = 1f;
		[SerializeField] float m_Range = 10f;

		public LightType type { get => m_Type; set => m_Type = value; }
		public Color color { get => m_Color; set => m_Color = value; }
		public float intensity { get => m_Intensity; set => m_Intensity = value; }
		public float range { get => m_Range; set => m_Range = value; }
	}
}
