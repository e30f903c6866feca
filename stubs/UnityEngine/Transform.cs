// Stands in for UnityEngine.Transform and RectTransform: keeps local position, rotation and scale
// and the parent/children links, and works the world values out through the parents. No layout:
// a RectTransform's anchored position is its local position, its size a stored value.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTr;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = new Vector3(1f, 1f, 1f);

		public Vector3 localPosition
		{
			get { return lp; }
			set { lp = value; }
		}

		public Quaternion localRotation
		{
			get { return lr; }
			set { lr = value; }
		}

		public Vector3 localScale
		{
			get { return ls; }
			set { ls = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return lr.eulerAngles; }
			set { lr = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return parentTr is null ? lp : parentTr.TransformPoint(lp); }
			set { lp = parentTr is null ? value : parentTr.InversePoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTr is null ? lr : parentTr.rotation * lr; }
			set { lr = parentTr is null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
		}

		public Vector3 right
		{
			get { return rotation * new Vector3(1f, 0f, 0f); }
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3(0f, 0f, 1f); }
		}

		public Transform parent
		{
			get { return parentTr; }
			set { SetParent(value, true); }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		// worldPositionStays keeps the world position, rotation and (axis by axis) scale.
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentTr))
				return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool was = go.activeInHierarchy;
			Attach(p);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = p is null ? new Vector3(1f, 1f, 1f) : p.lossyScale;
				ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			Engine.ActiveChanged(go, was);
		}

		// Moves along the object's own axes (Space.Self).
		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}

		// Euler degrees about the object's own axes (Space.Self).
		public void Rotate(Vector3 eulers)
		{
			lr = lr * Quaternion.Euler(eulers);
		}

		public void Rotate(float x, float y, float z)
		{
			Rotate(new Vector3(x, y, z));
		}

		// The child at that path ("A/B"), inactive ones too. A missing step is made as a blank
		// child: it stands for scene content that is not written here.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.go.name == part)
					{
						next = c;
						break;
					}
				if (next is null)
				{
					next = new GameObject(part).transform;
					next.Attach(t);
				}
				t = next;
			}
			return t;
		}

		internal void Attach(Transform p)
		{
			if (parentTr is not null)
				parentTr.children.Remove(this);
			parentTr = p;
			if (p is not null)
				p.children.Add(this);
		}

		internal Vector3 lossyScale
		{
			get { return parentTr is null ? ls : Mul(parentTr.lossyScale, ls); }
		}

		Vector3 TransformPoint(Vector3 v)
		{
			Vector3 p = lp + lr * Mul(ls, v);
			return parentTr is null ? p : parentTr.TransformPoint(p);
		}

		Vector3 InversePoint(Vector3 w)
		{
			Vector3 p = Quaternion.Inverse(lr) * ((parentTr is null ? w : parentTr.InversePoint(w)) - lp);
			return new Vector3(Div(p.x, ls.x), Div(p.y, ls.y), Div(p.z, ls.z));
		}

		static Vector3 Mul(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition
		{
			get { return new Vector2(lp.x, lp.y); }
			set { lp = new Vector3(value.x, value.y, lp.z); }
		}

		public Vector3 anchoredPosition3D
		{
			get { return lp; }
			set { lp = value; }
		}

		public Vector2 sizeDelta { get; set; }
	}
}
