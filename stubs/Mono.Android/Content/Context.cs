// Stand-in for Xamarin.Android's Android.Content.Context: the base of the application and activities.
namespace Android.Content { public class Context { } }
