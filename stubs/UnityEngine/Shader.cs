// Stand-in for UnityEngine: a shader is only its name here.
namespace UnityEngine
{
	public class Shader : Object
	{
		public Shader() { }
		internal Shader(string name) { this.name = name; }
	}
}
