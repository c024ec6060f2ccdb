// Stand-in for UnityEngine.Transform: the object hierarchy with local and world pose.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component, IEnumerable
	{
		Vector3 localPos = Vector3.zero, localScl = Vector3.one;
		Quaternion localRot = Quaternion.identity;
		Transform parentT;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value.x, value.y, value.z); } }
		internal Vector3 lossyScaleInternal { get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScaleInternal, localScl); } }

		public Vector3 position
		{
			get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRot : Quaternion.Mul(parentT.rotation, localRot); }
			set { localRot = parentT == null ? value : Quaternion.Mul(Quaternion.Inverse(parentT.rotation), value); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Transform parent
		{
			get { return parentT; }
			set
			{
				if (parentT == value) return;
				for (Transform t = value; t != null; t = t.parentT) if (t == this) return;
				Vector3 pos = position, scl = lossyScaleInternal;
				Quaternion rot = rotation;
				Engine.ChangeActivation(gameObject, delegate
				{
					if (parentT != null) parentT.children.Remove(this);
					parentT = value;
					if (value != null) value.children.Add(this);
				});
				position = pos;
				rotation = rot;
				Vector3 ps = value == null ? Vector3.one : value.lossyScaleInternal;
				localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
			}
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// Finds a child by name, or a descendant by a path such as "Arm/Hand".
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.gameObject.objName == part && !c.destroyed) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		/// <summary>
		/// These are internal in this stub, while Unity exposes TransformPoint, TransformDirection
		/// and InverseTransformPoint as public methods.
		/// </summary>
		internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScaleInternal, p); }
		internal Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScaleInternal;
			return new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}
		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
			if (relativeTo == Space.Self) localRot = Quaternion.Mul(localRot, q);
			else rotation = Quaternion.Mul(q, rotation);
		}
		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = Quaternion.Mul(q, rotation);
		}
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, Vector3.up);
		}

		internal override void CopyInternal(Component clone, Dictionary<Object, Object> map)
		{
			Transform t = (Transform)clone;
			Object p;
			t.parentT = parentT != null && map.TryGetValue(parentT, out p) ? (Transform)p : null;
			t.localPos = localPos;
			t.localRot = localRot;
			t.localScl = localScl;
			t.children = new List<Transform>();
			foreach (Transform c in children) t.children.Add((Transform)map[c]);
		}
	}
}
