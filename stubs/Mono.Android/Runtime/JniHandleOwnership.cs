// Stand-in for Xamarin.Android's Android.Runtime.JniHandleOwnership: how a managed object takes
// over the Java handle it wraps (there is no Java side here).
namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0
	}
}
