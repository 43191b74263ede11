// Stand-in for Parse: names the server class of a ParseObject subclass.
namespace Parse
{
	[System.AttributeUsage(System.AttributeTargets.Class, Inherited = true)]
	public class ParseClassNameAttribute : System.Attribute
	{
		public ParseClassNameAttribute(string className)
		{
			ClassName = className;
		}

		public string ClassName { get; private set; }
	}
}
