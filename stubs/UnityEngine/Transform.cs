// Stand-in for UnityEngine's Transform (engine not available here): local TRS composed up the parents.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 pos, scale = Vector3.one;
		Quaternion rot = Quaternion.identity;

		public Vector3 localPosition { get => pos; set => pos = value; }
		public Quaternion localRotation { get => rot; set => rot = value; }
		public Vector3 localScale { get => scale; set => scale = value; }

		public Vector3 position
		{
			get => parentTransform == null ? pos : parentTransform.TransformPoint(pos);
			set => pos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentTransform == null ? rot : parentTransform.rotation * rot;
			set => rot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}

		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		// Unity's parent setter keeps the world position, rotation and (roughly) scale.
		public Transform parent { get => parentTransform; set => SetParent(value, true); }

		/// <summary>
		/// Internal here, while Unity exposes SetParent publicly, along with TransformPoint,
		/// InverseTransformPoint and lossyScale.
		/// </summary>
		internal void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				scale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
			Engine.SyncTree(gameObject);
		}

		public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

		/// <summary>
		/// Multiplies scales per axis and ignores rotation, whereas Unity's lossyScale accounts for
		/// rotated parents, so the two differ when a rotated parent has non-uniform scale.
		/// </summary>
		internal Vector3 lossyScale => parentTransform == null ? scale : Vector3.Scale(parentTransform.lossyScale, scale);

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = pos + rot * Vector3.Scale(scale, p);
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = Quaternion.Inverse(rot) * ((parentTransform == null ? p : parentTransform.InverseTransformPoint(p)) - pos);
			return new Vector3(Div(q.x, scale.x), Div(q.y, scale.y), Div(q.z, scale.z));
		}

		static float Div(float a, float b) => b == 0f ? 0f : a / b;
	}
}
