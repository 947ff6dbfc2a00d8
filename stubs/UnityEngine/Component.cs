// Stand-in for UnityEngine's Component (engine not available here).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Only SendMessage(name) exists here; Unity also has value and option overloads.
	/// </summary>
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;

		public T GetComponent<T>() => owner.GetComponent<T>();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) => owner.GetComponentsInChildren(type, includeInactive);

		public void SendMessage(string methodName)
		{
			if (!owner.inScene || !owner.activeInHierarchy) return;
			bool received = false;
			foreach (Component c in owner.components.ToArray())
				if (c is MonoBehaviour mb) received |= Messages.Send(mb, methodName, null);
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
