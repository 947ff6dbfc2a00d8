// Stand-in for UnityEngine's AnimationCurve (engine not available here): linear between its keys.
using System;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
		float[] times = new float[0], values = new float[0];

		// Keys as time, value pairs; a curve without keys gives Evaluate(t) = t.
		internal AnimationCurve(params float[] timeValuePairs)
		{
			times = new float[timeValuePairs.Length / 2];
			values = new float[times.Length];
			for (int i = 0; i < times.Length; i++) { times[i] = timeValuePairs[2 * i]; values[i] = timeValuePairs[2 * i + 1]; }
		}

		public float Evaluate(float time)
		{
			if (times.Length == 0) return time;
			if (time <= times[0]) return values[0];
			for (int i = 1; i < times.Length; i++)
				if (time <= times[i]) return Mathf.LerpUnclamped(values[i - 1], values[i], (time - times[i - 1]) / (times[i] - times[i - 1]));
			return values[values.Length - 1];
		}
	}
}
