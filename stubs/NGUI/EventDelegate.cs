// Stand-in for NGUI's EventDelegate: a target component and the name of a parameterless method to call.
using System;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public void Execute()
	{
		if (target == null || string.IsNullOrEmpty(methodName))
			return;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			// Only parameterless methods are found here, while NGUI's EventDelegate can also pass
			// parameters.
			MethodInfo m = t.GetMethod(methodName, flags, null, Type.EmptyTypes, null);
			if (m != null)
			{
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
				return;
			}
		}
		Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
	}
}
