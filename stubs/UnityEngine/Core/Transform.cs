// Stand-in for UnityEngine.Transform: the hierarchy (parent, children, Find by path, root), local position/rotation/scale
// and the world values and matrices computed from them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return (object)parentT == null ? lp : parentT.localToWorldMatrix.MultiplyPoint3x4(lp); }
			set { lp = (object)parentT == null ? value : parentT.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}
		public Quaternion rotation
		{
			get { return (object)parentT == null ? lr : parentT.rotation * lr; }
			set { lr = (object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get
			{
				var m = Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(rotation), Vector3.one) * localToWorldMatrix;
				return new Vector3(m.m00, m.m11, m.m22);
			}
		}
		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var m = Matrix4x4.TRS(lp, lr, ls);
				return (object)parentT == null ? m : parentT.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;
		public Vector3 forward => rotation * Vector3.forward;


		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public Transform root { get { var t = this; while ((object)t.parentT != null) t = t.parentT; return t; } }
		public int childCount => children.Count;
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws a UnityException reporting that the transform child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) => children[index];

		public void SetParent(Transform parent) => SetParent(parent, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (!Alive(p)) p = null;
			if ((object)p == parentT) return;
			if ((object)p != null && p.IsChildOf(this)) { Debug.LogError("Cannot make " + name + " a child of its own descendant."); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			int scene = root.go.sceneHandle;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if ((object)p == null) go.sceneHandle = scene;
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				var ps = (object)p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			StandInLoop.Refresh(go);
		}
		static float Div(float a, float b) => b == 0f ? a : a / b;

		public bool IsChildOf(Transform parent)
		{
			for (var t = this; (object)t != null; t = t.parentT) if (t == parent) return true;
			return false;
		}

		public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }

		// Path of child names separated by '/', searching inactive children too.
		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				t = t.children.Find(c => c.go.name == part);
				if ((object)t == null) return null;
			}
			return t;
		}

		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		// A RectTransform added to a GameObject replaces its plain Transform and takes over its place in the hierarchy.
		internal void StandInTakeOver(Transform old)
		{
			lp = old.lp; lr = old.lr; ls = old.ls;
			parentT = old.parentT;
			if ((object)parentT != null) parentT.children[parentT.children.IndexOf(old)] = this;
			children = old.children;
			foreach (var c in children) c.parentT = this;
		}
	}
}
