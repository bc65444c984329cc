// Stand-in for Xamarin.Android's Android.OS.Bundle: the saved state handed to an activity (the
// stand-in host starts fresh, so it hands none).
namespace Android.OS
{
	public sealed class Bundle
	{
	}
}
