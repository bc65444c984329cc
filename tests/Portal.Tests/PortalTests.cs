using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using EldeLio;
using EldeLio.Fsm;
using EldeLio.Gateways;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Models.SrcObjects;
using EldeLio.Providers;
using EldeLio.Utils;
using Xunit;
using static Portal.Tests.PortalFixture;

namespace Portal.Tests
{
    // Sign-in, sample temperatures, the temperature graph and the gateway upload, through the
    // library's own providers and GatewayUploadUtils against the portal stand-in.
    [Collection("portal")]
    public class PortalTests
    {
        [Fact]
        public void SignInChecksThePasswordAndLogoutEndsTheSession()
        {
            // A wrong password and an unknown user get different codes, and a failed sign-in
            // leaves no token.
            var wrong = SignIn("cook", "nope");
            Assert.Equal(LoginUserResponseData.ResponseCodes.InvalidPassword, wrong.ResponseCode);
            Assert.Null(wrong.SessionToken);
            Assert.Equal(LoginUserResponseData.ResponseCodes.UserNotFound, SignIn("nobody", "x").ResponseCode);

            var ok = SignIn("cook", "cook123");
            Assert.Equal(LoginUserResponseData.ResponseCodes.Success, ok.ResponseCode);
            // A successful sign-in keeps its token in LibCache for the calls that follow.
            Assert.Equal(ok.SessionToken, LibCache.SessionToken);
            Assert.Equal(1001, ok.HBUser.ContainerPKey);
            Assert.True(ok.HBUser.HasGroupPermission(EPermissionEntity.MobileLoginToApp));

            // other routes take the session token; after Logout the same token is refused
            var state = new HBSystemStateProvider();
            Assert.Equal(200, Run(state, () => state.RunAsync()).StatusCode);
            var logout = new LogoutProvider();
            Assert.Equal(200, Run(logout, () => logout.RunAsync()).StatusCode);
            state = new HBSystemStateProvider();
            var refused = Run(state, () => state.RunAsync());
            // The same token used after Logout gets 401 and no parsed response.
            Assert.Equal(401, refused.StatusCode);
            Assert.Null(refused.Response);
        }

        [Fact]
        public void SampleTemperatureIsStoredAndReadBack()
        {
            SignIn("cook", "cook123");
            // The sample is taken two minutes back. The read below asks for one minute either side
            // of it and expects this sample alone.
            var sampled = DateTime.UtcNow.AddMinutes(-2);
            var create = new SampleTemperatureCreateProvider();
            var created = Run(create, () => create.RunAsync(new SPSampleTemperatureCreateRequest
            {
                SPSampleTemperature = new SPSampleTemperature
                {
                    SPointPkey = 5004, Temperature = 71.5m, SampleTime = sampled, CaptureTime = sampled,
                    SampleStatus = SPSampleTemperature.ESampleStatus.CriticalLowTemp, UserInitials = "CC", Notes = "reheating"
                }
            }));
            Assert.Equal(CreateObjectResult.Created, created.Response.Result);

            var read = new SampleTemperatureReadProvider();
            var req = new SPSampleTemperatureReadRequest { SPPkey = 5004, StartDate = sampled.AddMinutes(-1), EndDate = sampled.AddMinutes(1) };
            var rows = Run(read, () => read.RunAsync(req)).Response.SPSampleTempsAndUsers;
            var row = Assert.Single(rows);
            Assert.Equal(71.5m, row.Temperature);
            Assert.Equal("reheating", row.Notes);
            Assert.Equal("Casey Cook", row.DisplayUserName);

            // the newest sample is the point's state now
            var state = new SPointStateProvider();
            var sps = Run(state, () => state.RunAsync(5004)).Response;
            Assert.Equal(71.5m, sps.LastTempValue);
            // The sample's CriticalLowTemp status shows as the Critical temperature state of point
            // 5004.
            Assert.Equal((byte)SPointState.ETempState.Critical, sps.LastTemperatureState);
        }

        [Fact]
        public void TempGraphIsAPngOfTheAskedSize()
        {
            SignIn("cook", "cook123");
            var graph = new TempGraphProvider();
            var req = new TempGraphRequestData { CPKey = 1001, SPointId = 5001, FromDate = DateTime.UtcNow.AddDays(-1), ToDate = DateTime.UtcNow, Width = 320, Height = 200 };
            var png = Run(graph, () => graph.RunAsync(req)).Response.ImageBytes;
            // A PNG starts with the byte 0x89 followed by the letters PNG.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
            // After the 8-byte signature come the IHDR chunk's 4-byte length and 4-byte type. That
            // puts the width at offset 16 and the height at 20, both big-endian.
            Assert.Equal(320, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)));   // IHDR width, height
            Assert.Equal(200, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
        }

        [Fact]
        public async Task GatewayUploadIsStoredAsASourceDataRecord()
        {
            SignIn("cook", "cook123");
            long gateway = 0xC0FFEE00A001;
            Assert.True(await GatewayUploadUtils.UploadAnyData(new byte[] { 1, 2, 3 }, "diag.txt", gateway, "1.0"));

            var ms = new MemoryStream();
            // Only a transmission header for the current epoch is sent as the collected data.
            GatewayUploadUtils.BuildXmitHeader(ms, gateway, DateTimeTools.GetCurrentEpoch(), 0);
            var sent = ms.ToArray();
            var resp = await GatewayUploadUtils.SendCollectedData(sent, gateway, "1.0", true, null);
            Assert.True(resp.IsSuccess());
            // The two CRCs on the reply agree.
            Assert.Equal(resp.Crc, resp.CalculatedCrc);

            var read = new SourceDataReadProvider();
            var req = new SourceDataRequest { PKey = (long)resp.RecordID, ReturnUploadArray = true };
            var rec = Assert.Single(Run(read, () => read.RunAsync(req)).Response.Data);
            Assert.Equal(ESourceDataProcStatus.Processed, rec.ProcStatus);
            Assert.Equal(gateway, rec.GatewayId);
            Assert.Equal("Kitchen Gateway", rec.GatewayName);
            // The stored record is marked processed and keeps exactly the bytes that were sent.
            Assert.Equal(sent, rec.UploadArray);
        }
    }
}
