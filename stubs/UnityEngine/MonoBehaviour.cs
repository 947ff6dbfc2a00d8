// Stand-in for UnityEngine's MonoBehaviour (engine not available here): messages and coroutines run in Engine.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;

		public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var method = Messages.Find(GetType(), methodName);
			if (method == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
			return Coroutine.Start(this, (IEnumerator)method.Invoke(this, args), methodName);
		}

		public void StopCoroutine(string methodName) => Coroutine.Stop(this, methodName);
		public void StopAllCoroutines() => Coroutine.Stop(this, null);
	}
}
