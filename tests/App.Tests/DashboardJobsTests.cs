/*
 * Drives the dashboard through the text renderer, and each test starts on the login page that the
 * base class opens against its own portal in an empty Personal folder. Most tests sign in first,
 * reach a job by tapping a tile or picking an option from the dashboard menu, and then check the
 * rendered text, the toasts, an open dialog, the portal's stored uploads or a file in the Personal
 * folder. The settings test restarts the app partway through, and the Personal folder is kept
 * across that restart.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using BelneZa;
using ColdChain;
using Xunit;

namespace App.Tests
{
	/// <summary>
	/// The settings page and the dashboard's tiles, filter and menu jobs.
	/// </summary>
	public class DashboardJobsTests : AppJobsBase
	{
		void Menu(string option)
		{
			// Waits for a quiet screen so that the menu opens over the current page, then picks
			// the option from the dialog the menu shows; Answer waits for that dialog.
			Until(() => !Screen.HasDialog && Screen.Loading == null);
			Do("menu");
			Answer(option);
		}

		void StaysOnTheDashboard(string tile)
		{
			// The tile belongs to a job this user may not use: Settle waits until the app has
			// finished reacting, and any navigation away from the dashboard fails the test.
			Tap(tile);
			Assert.True(Screen.Settle(Wait));
			Assert.IsType<DashboardPage>(Screen.CurrentPage);
		}

		[Fact]
		public void Settings_AreSavedAndSurviveARestart()
		{
			// Each tap toggles or cycles one setting, and the Shows check reads the new value from
			// its rendered row before the next tap.
			Menu("Settings");
			Tap("Temperature units");
			Shows("Celsius or Fahrenheit | °F");
			Tap("Ask for initials");
			Shows("Ask for initials before actions? | No");
			Tap("Highlight soon ending tasks");
			Tap("10 minutes");
			Shows("Displays soon ending tasks tiles in red | 10 min");

			// Restart stops the host and launches again with the same Personal folder, so the
			// three values shown afterwards must have been stored there.
			Restart();
			Menu("Settings");
			Shows("Celsius or Fahrenheit | °F");
			Shows("Ask for initials before actions? | No");
			Shows("Displays soon ending tasks tiles in red | 10 min");
		}

		[Fact]
		public void Tiles_FollowTheUsersPermissions()
		{
			// tasker: may perform tasks, not unscheduled checks, and is a tasks-only user
			SignInToTasks("tasker", "task123");
			// Neither tile leads anywhere for this user, the Gateways menu job is refused with a
			// toast, and the Tasks tile still opens the task list.
			StaysOnTheDashboard("Unscheduled checks");
			StaysOnTheDashboard("View Sensors");
			Menu("Gateways");
			Until(() => Screen.Toasts.Any(t => t.Contains("Tasks-only user")));

			Tap("| Tasks |");
			Until(() => Screen.CurrentPage is SelListPage);
			Shows("Hourly temperatures");
		}

		[Fact]
		public void UserGroupFilter_HidesTheTasksOfUncheckedGroups()
		{
			SignInToTasks();
			Shows("Ad Hoc tasks: 1");
			Tap("groups_128");
			Until(() => Screen.CurrentPage is CheckListPage);
			Tap("sign_minus");              // all off
			Tap("Kitchen staff");
			Tap("<Accept>");

			// The dashboard now shows the filter as the count and name of the checked groups, and
			// the ad hoc count drops from 1 to 0.
			Shows("1: Kitchen staff");
			Shows("Ad Hoc tasks: 0");       // the delivery check is for managers
			Tap("Unscheduled checks");
			Until(() => Screen.CurrentPage is SelListPage);
			Assert.DoesNotContain("Delivery check", Screen.Render());
			Shows("Probe Points");
		}

		[Fact]
		public void TasksHistory_ListsTheCompletedTaskWithItsDetails()
		{
			SignInToTasks();
			OpenTask("| Tasks |", "Hourly temperatures");
			TypeTemperature("(image)", "80");   // one of the unit's two items, either in range
			Tap("<Complete unit>");
			Answer("OK");                       // the task has been completed
			Until(() => Screen.CurrentPage is DashboardPage);

			// The history dialog repeats the initials given in OpenTask, and the typed 80 is shown
			// in Celsius with one decimal, as 80.0°C.
			Tap("Tasks history");
			Tap("Hourly temperatures");
			Until(() => Screen.HasDialog);
			Shows("Task: HOURLY-Hourly temperatures");
			Shows("Completed by: CC");
			Shows("Value: 80.0°C");
		}

		[Fact]
		public void ListOfAllTasks_ShowsATasksTimeFrameAndGroups()
		{
			SignInToTasks();
			Menu("List of all tasks");
			// The list row gives the frequency and the group count, and a tapped task's dialog
			// gives its time frame and the group names.
			Shows("Opening checks | Daily, Groups: 2");
			Tap("Hourly temperatures");
			Until(() => Screen.HasDialog);
			Shows("From 00:00 to 23:59");
			Shows("Groups: Kitchen staff");
		}

		[Fact]
		public void TasksDiagnostics_SubmitUploadsThemThroughTheGatewayServer()
		{
			SignInToTasks();
			Menu("Tasks diagnostics");
			Shows("List of current tasks");
			Tap("<Submit>");
			Until(() => Screen.HasDialog);
			Shows("Diagnostics have been submitted");

			// The upload is sent through GatewayProxy to this test's portal, which records it;
			// exactly one must be there, and it is read as ASCII text.
			var upload = Assert.Single(Portal.Portal.Store.Uploads);
			var text = Encoding.ASCII.GetString(upload.Bytes);
			Assert.Contains("Account: Harbor Kitchen (1001)", text);
			Assert.Contains("Daily tasks: 1", text);
		}

		[Fact]
		public void ClearDailyCache_AsksFirstThenDeletesTheOnHoldTasks()
		{
			// This user signs in without SignIn, because an account picker comes between login and
			// the dashboard.
			Type("Username", "admin");
			Type("Password", "admin123");
			Tap("<Sign In>");
			Tap("Harbor Kitchen");          // a superuser picks the account
			Shows("Daily tasks: 1");
			OpenTask("Daily tasks", "Opening checks");
			Tap("Walk-in Cooler");
			// Putting the unit on hold and returning to the dashboard writes OnHoldTasks.cfg into
			// the Personal folder, which started out empty.
			Tap("<On hold>");
			Until(() => Screen.CurrentPage is DashboardPage);
			string file = PersonalFile("OnHoldTasks.cfg");
			Assert.True(File.Exists(file));

			Menu("Clear daily tasks cache");
			// Answering No must keep the file; only the second run, answered Yes, deletes it once
			// the toast has appeared.
			Answer("No");
			Assert.True(File.Exists(file));
			Menu("Clear daily tasks cache");
			Answer("Yes");
			Until(() => Screen.Toasts.Contains("Cache erased"));
			Assert.False(File.Exists(file));
		}
	}
}
