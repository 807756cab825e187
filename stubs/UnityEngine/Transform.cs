// Stand-in for the Unity engine (UnityEngine): Transform hierarchy and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform _parent;
		[NonSerialized] internal List<Transform> _children = new List<Transform>();
		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;
		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
		public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
		public Vector3 position
		{
			get => _parent == null ? m_LocalPosition : _parent.TransformPoint(m_LocalPosition);
			set => m_LocalPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => _parent == null ? m_LocalRotation : _parent.rotation * m_LocalRotation;
			set => m_LocalRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 lossyScale => _parent == null ? m_LocalScale : Vector3.Scale(_parent.lossyScale, m_LocalScale);
		public Vector3 forward => rotation * Vector3.forward;
		/// <summary>
		/// Only a getter here, unlike Unity, where assigning parent reparents the transform; use
		/// SetParent instead.
		/// </summary>
		public Transform parent => _parent;
		public Transform root => _parent == null ? this : _parent.root;
		public int childCount => _children.Count;
		public int hierarchyCapacity { get; set; }
		public Transform GetChild(int index) => _children[index];
		public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();
		public void SetAsLastSibling() => Sibling(int.MaxValue);
		public void SetAsFirstSibling() => Sibling(0);
		/// <summary>
		/// A transform with no parent is left where it is in this stub, unlike Unity, which
		/// reorders root objects within their scene.
		/// </summary>
		void Sibling(int i)
		{
			if (_parent == null)
				return;
			_parent._children.Remove(this);
			_parent._children.Insert(Math.Min(i, _parent._children.Count), this);
		}
		public Vector3 TransformPoint(Vector3 p)
		{
			var v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return _parent == null ? v : _parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = Quaternion.Inverse(m_LocalRotation) * ((_parent == null ? p : _parent.InverseTransformPoint(p)) - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
		{
			this.position = position;
			this.rotation = rotation;
		}
		public void Rotate(Vector3 axis, float angle) => m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			SetParentCore(p, worldPositionStays);
			Player.Refresh(gameObject);
		}
		internal void SetParentCore(Transform p, bool stays)
		{
			Vector3 pos = position, scale = lossyScale;
			var rot = rotation;
			SetParentRaw(p);
			if (!stays)
				return;
			position = pos;
			rotation = rot;
			m_LocalScale = p == null ? scale : new Vector3(Div(scale.x, p.lossyScale.x), Div(scale.y, p.lossyScale.y), Div(scale.z, p.lossyScale.z));
		}
		internal void SetParentRaw(Transform p)
		{
			_parent?._children.Remove(this);
			_parent = p;
			p?._children.Add(this);
		}
		internal void Take(Transform old)
		{
			m_LocalPosition = old.m_LocalPosition;
			m_LocalRotation = old.m_LocalRotation;
			m_LocalScale = old.m_LocalScale;
			_children = old._children;
			foreach (var c in _children)
				c._parent = this;
			_parent = old._parent;
			if (_parent != null)
				_parent._children[_parent._children.IndexOf(old)] = this;
		}
	}

	public class RectTransform : Transform
	{
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
		/// <summary>
		/// In Unity the rect size is sizeDelta plus the anchor span times the parent's size; this
		/// stub has no anchors, so sizeDelta is always the full size.
		/// </summary>
		public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
		// The pivot is the centre.
		public Rect rect => new Rect(-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y);
	}
}
