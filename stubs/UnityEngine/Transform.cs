// Stand-in for the Unity engine (UnityEngine): Transform, the parent/children tree with local position, rotation and
// scale; world values computed through the parent chain; setting parent keeps the world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Scales are multiplied axis by axis down the parent chain in this stub; Unity's lossyScale
	/// comes from the world matrix, so the two differ when a child is rotated under an unevenly
	/// scaled parent.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition, _localScale = Vector3.one;
		internal Quaternion _localRotation = Quaternion.identity;

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(_localPosition, _localRotation, _localScale);
				return _parent == null ? local : _parent.localToWorldMatrix * local;
			}
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = _localPosition + _localRotation * Vector3.Scale(_localScale, position);
			return _parent == null ? p : _parent.TransformPoint(p);
		}
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = (_parent == null ? position : _parent.InverseTransformPoint(position)) - _localPosition;
			p = Quaternion.Inverse(_localRotation) * p;
			return new Vector3(Div(p.x, _localScale.x), Div(p.y, _localScale.y), Div(p.z, _localScale.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		public void Translate(Vector3 translation) { position += TransformDirection(translation); }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (value == _parent) return;
				for (Transform t = value; t != null; t = t._parent) if (t == this) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				gameObject.ChangeActive(() => {
					_parent?._children.Remove(this);
					_parent = value;
					value?._children.Add(this);
				});
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				_localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}

		internal Transform root { get { return _parent == null ? this : _parent.root; } }
		/// <summary>
		/// Enumerates a copy of the child list taken at the call, so reparenting inside a loop
		/// skips nothing here; Unity's enumerator reads the live children by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

		// A child by name, or by a path of names such as "a/b".
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				t = t._children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
	}
}
