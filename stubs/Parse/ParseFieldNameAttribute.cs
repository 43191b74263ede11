// Stand-in for Parse: names the field that a ParseObject subclass property is stored under.
namespace Parse
{
	[System.AttributeUsage(System.AttributeTargets.Property)]
	public class ParseFieldNameAttribute : System.Attribute
	{
		public ParseFieldNameAttribute(string fieldName)
		{
			FieldName = fieldName;
		}

		public string FieldName { get; private set; }
	}
}
