// Stand-in for the Forms Android platform's FormsAppCompatActivity: the activity that hosts a
// Forms Application. LoadApplication shows it through the text renderer; the activity's start
// and stop reach the Application as start, sleep and resume.
using Android.App;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
	public class FormsAppCompatActivity : Activity
	{
		Application m_application;
		bool m_started;

		/// <summary>The text renderer showing the loaded application.</summary>
		public TextRenderer Renderer { get; private set; }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		protected void LoadApplication(Application application)
		{
			m_application = application;
			Xamarin.Forms.Application.Current = application;
			Renderer = new TextRenderer(application, Forms.Looper, TextRenderer.DefaultOutput);
		}

		protected override void OnStart()
		{
			base.OnStart();
			if (!m_started)
			{
				m_started = true;
				m_application?.SendStart();
			}
			else
			{
				m_application?.SendResume();
			}
		}

		protected override void OnStop()
		{
			base.OnStop();
			m_application?.SendSleep();
		}
	}
}
