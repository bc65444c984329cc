/*
 * UI tests that drive the task checklists through the helpers inherited from AppJobsBase and then
 * check what the app sent, by reading the portal's shared Store. Each test signs in first and then
 * opens a task or an unscheduled check. The Samples and Actionables queries read the sent rows,
 * and the test asserts on them. Until waits wherever the screen or the store may lag behind a tap.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BelneZa;
using ColdChain;
using EldeLio.Fsm;
using EldeLio.Models.RptObjects;
using Newtonsoft.Json.Linq;
using Xunit;

namespace App.Tests
{
	/// <summary>
	/// Task checklists run from the dashboard, checked against what the portal
	/// stand-in received.
	/// </summary>
	public class TaskJobsTests : AppJobsBase
	{
		/// <summary>
		/// Returns the temperature samples recorded for one sensor point; ToList runs the lazy
		/// Where inside the lock, so the result is never enumerated after the Store lock is
		/// released.
		/// </summary>
		List<SPSampleTemperature> Samples(long sPoint)
		{
			lock (Portal.Portal.Store)
			{
				return Portal.Portal.Store.SampleTemperatures.Where(s => s.SPointPkey == sPoint).ToList();
			}
		}

		/// <summary>
		/// Returns actionable history rows with the given DescriptionID; a row without that field
		/// casts to a null string, so it never matches.
		/// </summary>
		List<JObject> Actionables(string descriptionId)
		{
			lock (Portal.Portal.Store)
			{
				return Portal.Portal.Store.Table("FsmActionableHistory")
					.Where(h => (string)h["DescriptionID"] == descriptionId).ToList();
			}
		}

		[Fact]
		public void DailyTask_OutOfRangeReadingAsksForAnAction_AndOnHoldKeepsIt()
		{
			SignInToTasks();
			OpenTask("Daily tasks", "Opening checks");
			Tap("Walk-in Cooler");

			TypeTemperature("Cooler Probe", "9");
			Tap("Throw away");
			Shows("(Throw away)");

			// a daily task sends each reading as it is taken
			Until(() => Samples(5002).Any(s => s.Temperature == 9m));
			// Single also fails if the same reading was sent more than once.
			var sample = Samples(5002).Single(s => s.Temperature == 9m);
			Assert.Equal("Throw away", sample.Notes);
			Assert.Equal("OPEN", sample.TaskDescriptionID);
			Assert.Equal("WIC", sample.UnitDescriptionID);
			Assert.Equal("CC", sample.UserInitials);
			Assert.Equal(SPSampleTemperature.ESampleStatus.CriticalHighTemp, sample.SampleStatus);

			// On hold returns to the dashboard, and reopening the task must still show the unit
			// with its reading and action, ready to send.
			Tap("<On hold>");
			Until(() => Screen.CurrentPage is DashboardPage);
			OpenTask("Daily tasks", "Opening checks");
			Shows("Walk-in Cooler | Progress: ready to send");
		}

		[Fact]
		public void DailyTask_ActionableAnswers_AreSentWhenTheUnitIsCompleted()
		{
			SignInToTasks();
			OpenTask("Daily tasks", "Opening checks");
			Tap("Prep Line");

			Tap("Hand-wash sink stocked?");
			Tap("Yes");
			Tap("Surfaces sanitised");      // a checkbox ticks at once
			Tap("Rate kitchen cleanliness");
			Shows("[1] (rating_star_off_128.png)");    // no rating yet: every star is off
			// FindNumber gives the number of the first star, so adding 2 taps the third star,
			// which gives the rating of 3 checked below.
			Do("tap " + (Screen.FindNumber("rating_star") + 2));
			Shows("Progress: 3 of 5");

			// leaving asks first; the answers given so far are kept for the next open
			Do("back");
			Answer("Yes");
			Until(() => Screen.CurrentPage is DashboardPage);
			OpenTask("Daily tasks", "Opening checks");
			Tap("Prep Line");
			// Multiline lets $ match at each line end, so this waits for the reopened rating line
			// to end in "| 3".
			Until(() => Regex.IsMatch(Screen.Render(), @"Rate kitchen cleanliness .*\| 3$", RegexOptions.Multiline));

			Tap("Shift notes");
			Type("Input", "Low on gloves");
			Tap("<Accept>");
			Shows("Progress: 4 of 5");

			Tap("<Complete unit>");
			Answer("Yes");                  // not all items have been checked
			Shows("Unit completed and sent");

			Assert.Contains(Actionables("HANDS"), h => (string)h["Response"] == "1");
			Assert.Contains(Actionables("CLEAN"), h => (string)h["Response"] == "1");
			Assert.Contains(Actionables("NOTES"), h => (string)h["Response"] == "Low on gloves");
			// Assert.All passes on an empty list, so the NotEmpty check below is what proves a
			// rating was sent.
			Assert.All(Actionables("RATE"), h => Assert.Equal("3", (string)h["Response"]));
			Assert.NotEmpty(Actionables("RATE"));
			// The oil item was never answered, yet exactly one row is expected for it, tied to
			// this task and unit.
			var missed = Assert.Single(Actionables("OILT"));
			Assert.Equal("OPEN", (string)missed["TaskDescriptionID"]);
			Assert.Equal("PREP", (string)missed["UnitDescriptionID"]);
		}

		[Fact]
		public void DailyTask_TypedTemperatureReopenedInFahrenheit_KeepsItsValue()
		{
			// The item is added under the Store lock before signing in, so the Prep Line checklist
			// includes it when it loads.
			lock (Portal.Portal.Store)
			{
				Portal.Portal.Store.Table("FsmAdminActionables").Add(JObject.Parse(@"{""PKey"": 97, ""AdminOrgMasterPkey"": 50, ""DescriptionID"": ""SOUPN"", ""ActionType"": 5, ""DescriptionText"": ""Soup temperature typed"", ""AdminDataRangePKey"": 83}"));
				Portal.Portal.Store.Table("FsmScheduleItems").Add(JObject.Parse(@"{""PKey"": 11, ""AdminContainerPkey"": 1001, ""TaskDescriptionID"": ""OPEN"", ""UnitDescriptionID"": ""PREP"", ""ItemDescriptionID"": ""SOUPN"", ""Sequence"": 7, ""ScheduleItemType"": 3}"));
			}
			SignInToTasks();
			OpenTask("Daily tasks", "Opening checks");
			Tap("Prep Line");
			Until(() => Screen.CurrentPage is TaskChecksPage);
			Do("menu");
			Answer("°C");                   // the checklist's unit toggle: Fahrenheit from here on

			Tap("Soup temperature typed");
			Type("Input", "150");
			Tap("<Accept>");
			// The expected text is the same on both passes, so reopening the item and leaving it
			// with Back must not change the stored value.
			for (int i = 0; i < 2; i++)     // reopened and left with Back, twice
			{
				Tap("Soup temperature typed");
				Shows("Input: [150.008]");
				Do("back");
				Until(() => Screen.CurrentPage is TaskChecksPage);
			}
		}

		[Fact]
		public void DailyTask_ActionableTemperature_IsReadFromTheConnectedSmartProbe()
		{
			SignInToTasks();
			OpenTask("Daily tasks", "Opening checks");
			Tap("Prep Line");

			// the temperature page opens the connector first; 3.85 from the FT probe, rounded
			Tap("Hot-hold soup temperature");
			Until(() => Screen.CurrentPage is SmartProbeConnectorPage);
			// The connector page comes first, so the test waits through it until the reading page
			// shows the rounded probe value.
			Until(() => Screen.CurrentPage is ActionableTempPage && Screen.Render().Contains("3.8°C"));
			Tap("<Accept>");
			Tap("Reheated to 74C");         // below 60-90 asks for a corrective action
			Shows("Probe the centre of the pot | (sent) CC (Reheated to 74C) | (temp_too_cold_32.png) | 3.8°C");

			Tap("<Complete unit>");
			Answer("Yes");                  // not all items have been checked
			Shows("Unit completed and sent");
			var sent = Assert.Single(Actionables("OILT"));  // sent once, as it was taken
			Assert.Equal("3.8", (string)sent["Response"]);
			// The history row holds ResponseSource as a number, so both sides are cast to int.
			Assert.Equal((int)EResponseSource.ProbeBLE, (int)sent["ResponseSource"]);
			Assert.Equal("RH", (string)sent["CAAbbreviation"]);
			Assert.Equal("PREP", (string)sent["UnitDescriptionID"]);
		}

		[Fact]
		public void ProbePointsCheck_SendsTheSimulatedProbeReadingOnCompleteUnit()
		{
			SignInToTasks();
			Tap("Unscheduled checks");
			Until(() => Screen.CurrentPage is SelListPage);
			Tap("Probe Points");
			Answer("CC");
			Tap("Walk-in Cooler");

			OpenProbe("Cooler Probe");
			Tap("<Accept>");
			Shows("3.8°C");
			// Only samples with a Pkey above 8002 count here, and none may exist until the unit is
			// completed.
			Assert.DoesNotContain(Samples(5002), s => s.Pkey > 8002);   // nothing sent before Complete unit

			Tap("<Complete unit>");
			Shows("Unit completed and sent");
			var sample = Assert.Single(Samples(5002), s => s.Pkey > 8002);
			Assert.Equal(3.8m, sample.Temperature);
			Assert.Equal(SPSampleTemperature.ESampleSourceType.ProbeBLE, sample.SampleSourceType);
			// An unscheduled check belongs to no task, so the sample carries no task id.
			Assert.Null(sample.TaskDescriptionID);
			Assert.Equal(SPSampleTemperature.ESampleStatus.OK, sample.SampleStatus);
		}
	}
}
