using System;
using System.Collections.Generic;
using System.Linq;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.FsmObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Models.Tdl;
using EldeLio.Providers;
using EldeLio.Utils;
using Xunit;
using static Portal.Tests.PortalFixture;

namespace Portal.Tests
{
    // The providers that no app page calls (and the portal parts of the temperature log and shipments),
    // through the library's own providers against the portal stand-in.
    [Collection("portal")]
    public class ProviderTests
    {
        public ProviderTests()
        {
            SignIn("cook", "cook123");
        }

        [Fact]
        public void ProvidersWithNoAppCallerReadTheAccountData()
        {
            var devices = new AccountDevicesProvider();
            var devs = Run(devices, () => devices.RunAsync(new AccountDeviceRequestData { ContainerPkey = 1001 })).Response;
            // The device list carries both storage point and gateway containers, and the test
            // looks for one of each.
            Assert.Contains(devs, d => d.SPContPkey == 5001 && d.HexDeviceID == "C0FFEE000101");
            Assert.Contains(devs, d => d.GWContPkey == 6001);

            var user = new UserReadProvider();
            var u = Run(user, () => user.RunAsync(203)).Response;
            Assert.Equal("Reyes", u.LastName);
            // A user that is read back comes without its password.
            Assert.True(string.IsNullOrEmpty(u.Password));

            var groups = new FsmScheduleTasksUserGroupsProvider();
            var g = Run(groups, () => groups.RunAsync(new FsmScheduleTasksUserGroupReadRequest { AdminOrgMasterPKey = 50, TaskDescriptionID = "OPEN" })).Response;
            // Groups 11 and 12 come back in that order.
            Assert.Equal(new long[] { 11, 12 }, g.FsmScheduleTasksUserGroups.Select(x => x.UserGroupPKey));

            var hist = new TempHistBySPointProvider();
            var h = Run(hist, () => hist.RunAsync(5001, DateTime.UtcNow.AddHours(-3), DateTime.UtcNow)).Response;
            // The window moves with the clock, so the test allows two to four readings, all of
            // which must belong to the asked point.
            Assert.InRange(h.Count, 2, 4);
            Assert.All(h, t => Assert.Equal(5001, t.SPointPkey));

            var audit = new TempAuditBySPointProvider();
            var a = Run(audit, () => audit.RunAsync(DateTime.UtcNow.AddHours(-24), new List<long> { 5001, 5003 })).Response;
            // Distinct and OrderBy make the check ignore order and repeats. Both asked points must
            // appear, and no other.
            Assert.Equal(new long[] { 5001, 5003 }, a.Select(t => t.SPointPkey).Distinct().OrderBy(x => x));

            var image = new InstallImageReadProvider();
            var img = Run(image, () => image.RunAsync(9001)).Response;
            Assert.Equal(6001, img.ReferenceObjectPkey);
            // 0x89 is the first byte of a PNG.
            Assert.Equal(0x89, img.Image[0]);
        }

        [Fact]
        public void UserReplyThatIsNotJsonIsReportedAndGivesNoUser()
        {
            // the gateway upload endpoint answers instead, in its binary format
            var portalUrl = PortalUrlBuilder.GetHost();
            PortalUrlBuilder.SetHost(portalUrl + "/BinPost.ashx?fname=");
            try
            {
                var user = new UserReadProvider();
                var errors = new List<string>();
                // Feedback collects the messages the provider reports about the reply it could not
                // read.
                user.Feedback += (s, e) => errors.Add(e.Message);
                Assert.Null(Run(user, () => user.RunAsync(203)).Response);
                Assert.NotEmpty(errors);
            }
            finally
            {
                // The host is process-wide and shared by every test in the collection, so it is
                // restored even when an assertion fails.
                PortalUrlBuilder.SetHost(portalUrl);
            }
        }

        [Fact]
        public void AlertIsAcknowledgedOnce()
        {
            var report = new AlertsReportProvider();
            var open = Run(report, () => report.RunAsync(new AlertsFilter { AccountPkey = 1001 })).Response;
            // Account 1001 starts with one open alert, on point 5003, not yet acknowledged.
            var alert = Assert.Single(open);
            Assert.Equal(5003, alert.SPointPKey);
            Assert.Null(alert.AckTime);

            var ack = new AlertUpdateRequestData
            {
                AccountContainerPkey = 1001, AlertPkey = alert.PKey, AckHoursToExpiry = 2, AckNotes = "door fixed",
                RequestType = AlertUpdateRequestData.AlertUpdateRequestType.UpdateAcknowledgment
            };
            var update = new AlertUpdateProvider();
            Assert.Equal(AlertUpdateResponseData.EResult.Success, Run(update, () => update.RunAsync(ack)).Response.Result);
            update = new AlertUpdateProvider();
            // A second acknowledgment of the same alert is refused.
            Assert.Equal(AlertUpdateResponseData.EResult.FailAlertAlreadyAcknowledged, Run(update, () => update.RunAsync(ack)).Response.Result);

            report = new AlertsReportProvider();
            var acked = Run(report, () => report.RunAsync(new AlertsFilter { AccountPkey = 1001 })).Response.Single();
            Assert.Equal("door fixed", acked.AckNotes);
            // The expiry lies the requested two hours after the acknowledgment time.
            Assert.Equal(acked.AckTime.Value.AddHours(2), acked.AckExpiryTime);
        }

        [Fact]
        public void StoragePointUpdatesShowInTheAccountTree()
        {
            var stateProv = new SPointStateProvider();
            var state = Run(stateProv, () => stateProv.RunAsync(5003)).Response;
            Assert.Equal((byte)SPointState.ETempState.Critical, state.LastTemperatureState);

            var tree = new AccountTreeProvider();
            var sp = Run(tree, () => tree.RunAsync(1001)).Response.HBSubContainerTreesList
                .SelectMany(t => t.SPointDetailsList).Single(s => s.SPointPkey == 5006).SP;
            // Point 5006 is taken from the account tree and sent back whole with a new
            // description.
            sp.Description = "Van Logger 2";
            var one = new SPointUpdateProvider();
            Assert.Equal(UpdateObjectResult.Updated, Run(one, () => one.RunAsync(sp)).Response.Result);

            var many = new SPointsUpdateProvider();
            var req = new SPointsUpdateRequestData
            {
                SPointPkeyList = new List<long> { 5006 }, ProfilePkey = 72,
                RequestType = SPointsUpdateRequestData.SPointsUpdateRequestType.UpdateProfiles
            };
            // Profile 72 is applied to the listed point.
            Assert.Equal(SPointsUpdateResponseData.EResult.Success, Run(many, () => many.RunAsync(req)).Response.Result);

            tree = new AccountTreeProvider();
            sp = Run(tree, () => tree.RunAsync(1001)).Response.HBSubContainerTreesList
                .SelectMany(t => t.SPointDetailsList).Single(s => s.SPointPkey == 5006).SP;
            Assert.Equal("Van Logger 2", sp.Description);
            Assert.Equal(72, sp.SPointProfilePKey);
            // After the reread, both the description and the profile are kept, and the warning
            // limit reads -15 once profile 72 is applied.
            Assert.Equal(-15f, sp.TempWarningTo);
        }

        [Fact]
        public void TdlTempLogIsWrittenAndReadBack()
        {
            var read = new TdlTempLogReadProvider();
            // This same request object is reused below, first for the reread and then, with its
            // password changed, for the refused read.
            var req = new TdlLogReadRequestData { UserName = "harbor", Password = "tdl-pass", LocationCd = "L100", LocalTime = DateTime.Now };
            var log = Run(read, () => read.RunAsync(req)).Response;
            Assert.Equal(TdlLogReadResponseData.TdlLogReadResult.Success, log.Result);
            var cooler = log.Data.Units.Single(u => u.Name == "Walk-in Cooler");
            // Tray 0 of the cooler's first item gets 3.5 before the write.
            cooler.LogItems[0].MeasuredTemp[0] = 3.5f;

            var write = new TdlTempLogWriteProvider();
            var written = Run(write, () => write.RunAsync(new TdlLogWriteRequestData
            {
                State = log.State, LogData = log.Data, UnitsToWrite = new List<string> { "Walk-in Cooler" }, LocalCompletedTime = DateTime.Now
            })).Response;
            // The write takes the state and data of the read. Only the listed unit is written and
            // reported back.
            Assert.Equal(TdlLogWriteResponseData.TdlLogWriteResult.Success, written.Result);
            Assert.Equal(new[] { "Walk-in Cooler" }, written.UnitsWritten);

            read = new TdlTempLogReadProvider();
            var again = Run(read, () => read.RunAsync(req)).Response.Data;
            // The reread returns the same log. The cooler is saved with 3.5, while Hot Hold, which
            // was not written, stays unsaved.
            Assert.Equal(written.LogId, again.LogId);
            Assert.True(again.Units.Single(u => u.Name == "Walk-in Cooler").IsSaved);
            Assert.Equal(3.5f, again.Units.Single(u => u.Name == "Walk-in Cooler").LogItems[0].MeasuredTemp[0]);
            Assert.False(again.Units.Single(u => u.Name == "Hot Hold").IsSaved);

            read = new TdlTempLogReadProvider();
            req.Password = "wrong";
            // A wrong password gives Unauthorized.
            Assert.Equal(TdlLogReadResponseData.TdlLogReadResult.Unauthorized, Run(read, () => read.RunAsync(req)).Response.Result);

            var auto = new TdlAutomatedSPointsReadProvider();
            // The automated points route only has to answer 200.
            Assert.Equal(200, Run(auto, () => auto.RunAsync(new TdlAutomatedSPointsReadRequest())).StatusCode);
        }

        [Fact]
        public void ShipmentIsCreatedStartedNotedAndEnded()
        {
            var profiles = new SmiProfilesProvider();
            var profile = Run(profiles, () => profiles.RunAsync(new SmiProfilesRequestData { AccountContainerPkey = 1001, ReturnTests = true })).Response
                .Single(p => p.PKey == 61);
            // Profile 61 has three tests, and the ended shipment reports one result for each of
            // them later.
            Assert.Equal(3, profile.SmiTests.Count);

            var create = new SmiCreateProvider();
            var createReq = new SmiCreateRequestData { AccountContainerPkey = 1001, DeviceID = 0xC0FFEE000103, SmiProfilePkey = 61, TripIDF = "T-42" };
            var created = Run(create, () => create.RunAsync(createReq)).Response;
            Assert.Equal(SmiCreateResult.Created, created.Result);
            int pkey = created.CSmi.Pkey;
            create = new SmiCreateProvider();
            // Sending the same create request while the shipment is still open is refused.
            Assert.Equal(SmiCreateResult.FailOpenSmiAlreadyExists, Run(create, () => create.RunAsync(createReq)).Response.Result);

            var start = new TripStartProvider();
            // The shipment is started six hours back, and the read below then expects five to
            // seven readings.
            var started = Run(start, () => start.RunAsync(new SmiStartRequestData { SmiPkey = pkey, StartDate = DateTime.UtcNow.AddHours(-6), Origin = "Harbor" })).Response;
            Assert.Equal(SmiStartResult.Started, started.Result);

            var smi = started.SSmi;
            smi.ManifestIDF = "M-7";
            var update = new SmiUpdateProvider();
            // The shipment from the start reply is sent back with a manifest id.
            Assert.Equal(ESmiUpdateResult.Updated, Run(update, () => update.RunAsync(new SmiUpdateRequestData { Smi = smi })).Response.Result);

            var note = new TripNoteCreateProvider();
            var noted = Run(note, () => note.RunAsync(new SmiNoteCreateRequestData { SmiPkey = pkey, NoteDate = DateTime.UtcNow, Note = "Seal intact" })).Response;
            Assert.Equal(SmiNoteCreateResult.Created, noted.Result);
            var notes = new SmiNotesReadProvider();
            Assert.Equal("Seal intact", Run(notes, () => notes.RunAsync(new SmiNotesReadRequestData { SmiPkey = pkey })).Response.SmiNotes.Single().Note);

            var list = new SmisReadProvider();
            var open = Run(list, () => list.RunAsync(new SmisReadRequestData { AccountContainerPkey = 1001, NotEndedSmisOnly = true })).Response;
            // The list of shipments not yet ended shows this one with its new manifest id.
            Assert.Equal("M-7", open.Smis.Single(s => s.Pkey == pkey).ManifestIDF);

            var read = new SmiReadProvider();
            var got = Run(read, () => read.RunAsync(new SmiReadRequestData { SmiPkey = pkey, ReturnTempDataPoints = true })).Response;
            Assert.Equal(ESmiReadResult.SmiRead, got.Result);
            Assert.InRange(got.Smi.TemperaturePoints.Count, 5, 7);

            var graph = new SmiGraphProvider();
            // The graph reply is a PNG.
            Assert.Equal(0x89, Run(graph, () => graph.RunAsync(new SmiGraphRequestData { SmiPKey = pkey, Width = 200, Height = 100 })).Response.ImageBytes[0]);

            var end = new SmiEndProvider();
            var ended = Run(end, () => end.RunAsync(new SmiEndRequestData { SmiPkey = pkey, EndDate = DateTime.UtcNow })).Response;
            Assert.Equal(ESmiEndResult.Ended, ended.Result);
            // Ending grades the shipment: there is one result for each of the profile's three
            // tests, and the verdict is a pass.
            Assert.Equal(3, ended.ESmi.TestResults.Count);
            Assert.Equal(Smi.ESmiVerdict.Pass, ended.ESmi.Verdict);
            end = new SmiEndProvider();
            // A shipment that has already ended cannot be ended again.
            Assert.Equal(ESmiEndResult.FailSmiAlreadyEnded, Run(end, () => end.RunAsync(new SmiEndRequestData { SmiPkey = pkey, EndDate = DateTime.UtcNow })).Response.Result);
        }
    }
}
