// Stand-in for UnityEngine's ExecuteInEditMode attribute (engine not available here); no editor, so no effect.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
