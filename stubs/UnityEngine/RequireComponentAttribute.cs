// Stand-in for UnityEngine: AddComponent first adds the components a script requires.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponentAttribute : Attribute
	{
		internal readonly Type[] types;

		public RequireComponentAttribute(Type requiredComponent) { types = new[] { requiredComponent }; }
	}
}
