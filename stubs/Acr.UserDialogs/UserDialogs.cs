// Stand-in for Acr.UserDialogs' UserDialogs: holds the dialogs in use. The Forms platform
// stand-in replaces Instance with one that shows through its text renderer.
namespace Acr.UserDialogs
{
	public static class UserDialogs
	{
		public static IUserDialogs Instance { get; set; } = new ConsoleUserDialogs();
	}
}
