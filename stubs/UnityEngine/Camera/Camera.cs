// Stand-in for UnityEngine.Camera, CameraClearFlags and CameraType: orthographic and perspective projection from the
// camera's transform (looks down its local +Z, ignores scale; screen origin bottom-left); draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public enum CameraType { Game = 1 }

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
		public CameraType cameraType = CameraType.Game;

		public static Camera current { get; internal set; }

		public static Camera[] allCameras
		{
			get
			{
				var res = new List<Camera>();
				foreach (var c in Object.FindObjectsOfType<Camera>())
					if (c.isActiveAndEnabled)
						res.Add(c);
				return res.ToArray();
			}
		}

		public static int allCamerasCount
		{
			get { return allCameras.Length; }
		}

		public static Camera main
		{
			get
			{
				foreach (var c in allCameras)
					if (c.gameObject.tag == "MainCamera")
						return c;
				return null;
			}
		}

		public Rect pixelRect
		{
			get
			{
				float w = targetTexture ? targetTexture.width : Screen.width;
				float h = targetTexture ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
		}

		public int pixelWidth
		{
			get { return (int)(pixelRect.width + 0.5f); }
		}

		public int pixelHeight
		{
			get { return (int)(pixelRect.height + 0.5f); }
		}

		/// <summary>
		/// Read-only here; Unity's aspect can also be set, which overrides the value derived from
		/// the pixel rect.
		/// </summary>
		public float aspect
		{
			get { return pixelRect.width / pixelRect.height; }
		}

		// Nothing is drawn, so rendering leaves the target texture cleared to the background colour.
		public void Render()
		{
			// The fill ignores clearFlags, whereas Unity leaves the target's previous contents for
			// Nothing; with no target texture this stub writes nothing at all.
			if (targetTexture)
				Array.Fill(targetTexture.StandInPixels, (Color32)backgroundColor);
		}

		Matrix4x4 CameraToWorld
		{
			get { return Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one); }
		}

		float HalfHeight(float z)
		{
			return orthographic ? orthographicSize : z * MathF.Tan(fieldOfView * MathF.PI / 360f);
		}

		Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = CameraToWorld.inverse.MultiplyPoint3x4(position);
			float h = HalfHeight(l.z);
			return new Vector3(0.5f + l.x / (2f * h * aspect), 0.5f + l.y / (2f * h), l.z);
		}

		Vector3 ViewportToLocal(Vector3 v)
		{
			float h = HalfHeight(v.z);
			return new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return CameraToWorld.MultiplyPoint3x4(ViewportToLocal(position));
		}

		Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		Ray ViewportPointToRay(Vector3 position)
		{
			Matrix4x4 m = CameraToWorld;
			Vector3 near = ViewportToLocal(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(m.MultiplyPoint3x4(near), m.MultiplyVector(orthographic ? Vector3.forward : near).normalized);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}

		internal static void StandInReset()
		{
			current = null;
		}
	}
}
