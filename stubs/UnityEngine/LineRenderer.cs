// Stand-in for UnityEngine's LineRenderer (engine not available here): keeps its points and looks.
using System;

namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		internal Vector3[] positions = new Vector3[0];

		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public bool loop { get; set; }

		public int positionCount
		{
			get => positions.Length;
			set => Array.Resize(ref positions, value);
		}

		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}
}
