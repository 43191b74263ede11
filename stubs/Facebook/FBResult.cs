// Stand-in for the Facebook SDK: the answer of a Facebook call: its JSON text and an error, if any.
public class FBResult
{
	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}
