// Stand-in for UnityEngine's SerializeField attribute (engine not available here); Instantiate copies such fields.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class SerializeField : Attribute
	{
	}
}
