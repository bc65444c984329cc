// Stand-in for Plugin.CurrentActivity: holds the activity in front, which the app's lifecycle
// callbacks (ColdChain.Droid.MainApplication) set.
using Android.App;

namespace Plugin.CurrentActivity
{
	public interface ICurrentActivity
	{
		Activity Activity { get; set; }
	}

	public static class CrossCurrentActivity
	{
		public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

		class CurrentActivityImplementation : ICurrentActivity
		{
			public Activity Activity { get; set; }
		}
	}
}
