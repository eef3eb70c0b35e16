// Stand-in for the Unity engine (UnityEngine): Transform, the position, rotation and scale of an object
// in a parent/child tree. The local pose is stored; the world pose is worked out up the parent chain.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 lp = Vector3.zero;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;
		Transform p;

		// Direct children in order (Core clones and destroys trees through it).
		internal List<Transform> children = new List<Transform>();

		public Transform() { }

		// ---- tree ----

		// Setting the parent keeps the world pose.
		public Transform parent
		{
			get { return p; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			if (p != null) p.children.Remove(this);
			p = newParent;
			if (p != null) p.children.Add(this);
			if (!worldPositionStays) return;
			position = wp;
			rotation = wr;
			if (p == null)
				ls = ws;
			else
			{
				Vector3 ps = p.lossyScale;
				ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
		}

		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < children.Count; i++)
				yield return children[i];
		}

		// A direct child by name, or a path "a/b" down through direct children; null when missing.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		// ---- local pose ----

		public Vector3 localPosition { get { return lp; } set { lp = value; } }

		public Quaternion localRotation
		{
			get { return lr; }
			set { lr = Norm(value); }
		}

		public Vector3 localScale { get { return ls; } set { ls = value; } }

		static Quaternion Norm(Quaternion q)
		{
			double n = Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
			if (n < 1e-12) return Quaternion.identity;
			return new Quaternion((float)(q.x / n), (float)(q.y / n), (float)(q.z / n), (float)(q.w / n));
		}

		// ---- world pose ----

		public Vector3 position
		{
			get { return p == null ? lp : p.TransformPoint(lp); }
			set { lp = p == null ? value : p.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return p == null ? lr : p.rotation * lr; }
			set { localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		// World scale: the diagonal of the world rotation-and-scale seen in the object's own axes
		// (exact unless a rotated child sits under a non-uniform scale, as in Unity).
		public Vector3 lossyScale
		{
			get
			{
				if (p == null) return ls;
				Quaternion r = rotation;
				return new Vector3(
					Vector3.Dot(r * Vector3.right, TransformVector(Vector3.right)),
					Vector3.Dot(r * Vector3.up, TransformVector(Vector3.up)),
					Vector3.Dot(r * Vector3.forward, TransformVector(Vector3.forward)));
			}
		}

		Vector3 TransformVector(Vector3 v)
		{
			Vector3 w = lr * Vector3.Scale(ls, v);
			return p == null ? w : p.TransformVector(w);
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		// Local point to world, through scale, rotation and position of this and every parent.
		public Vector3 TransformPoint(Vector3 v)
		{
			Vector3 w = lp + lr * Vector3.Scale(ls, v);
			return p == null ? w : p.TransformPoint(w);
		}

		public Vector3 InverseTransformPoint(Vector3 v)
		{
			Vector3 l = p == null ? v : p.InverseTransformPoint(v);
			Vector3 u = Quaternion.Inverse(lr) * (l - lp);
			return new Vector3(Div(u.x, ls.x), Div(u.y, ls.y), Div(u.z, ls.z));
		}

		// Directions turn with the rotation only; scale does not touch them.
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		// ---- moving ----

		// Moves along the object's own axes.
		public void Translate(Vector3 t) { position += TransformDirection(t); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

		// Self: about the object's own axes; World: about the world axes.
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion e = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = lr * e;
			else rotation = e * rotation;
		}

		// angle degrees about an axis of the object's own.
		public void Rotate(Vector3 axis, float angle) { localRotation = lr * Quaternion.AngleAxis(angle, axis); }

		// Turns position and rotation by angle degrees about the world axis through point.
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		// Forward toward the point, up as close to worldUp as it can be; nothing happens when the point is here.
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude < 1e-12f) return;
			rotation = Quaternion.LookRotation(d, worldUp);
		}
	}
}
