using Xamarin.Forms;

namespace ColdChain
{
    /// <summary>
    /// Application entry, starts with the login page.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            // The login page is wrapped in a NavigationPage so that later pages can be pushed onto
            // its stack.
            MainPage = new NavigationPage(new LoginPage());
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
