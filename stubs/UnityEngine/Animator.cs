// Stand-in for UnityEngine's Animator (engine not available here): records the state played and the parameters set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		internal string state;
		internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void Play(string stateName) => state = stateName;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public void SetBool(string name, bool value) => parameters[name] = value;
	}
}
