// Stand-in for Parse: a user; sign-in is a service not rebuilt here, so CurrentUser stays null unless the host or a test sets it.
namespace Parse
{
	[ParseClassName("_User")]
	public class ParseUser : ParseObject
	{
		public static ParseUser CurrentUser { get; set; }

		static void ResetStandIn()
		{
			CurrentUser = null;
		}

		public string Username { get { return GetProperty<string>("username"); } set { SetProperty<string>(value, "username"); } }
	}
}
