// Stand-in for the company's portal web API: shipments (SMI) and their notes, and the gateway
// upload server (/BinPost.ashx) with its SourceData records.
using System;
using System.Collections.Generic;
using System.Linq;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Models.SrcObjects;
using EldeLio.SafeTempsSensors;
using EldeLio.Utils;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

namespace PortalServer
{
    public partial class Portal
    {
        private Smi FindSmi(int pkey)
        {
            return m_s.Smis.Find(s => s.Pkey == pkey && !s.IsDeleted);
        }

        private static Smi Copy(Smi smi)
        {
            return smi == null ? null : JsonConvert.DeserializeObject<Smi>(JsonConvert.SerializeObject(smi));
        }

        /// <summary>The readings of the shipment's point from its start to its end (or now).</summary>
        private List<SmiTemperaturePoint> Points(Smi smi)
        {
            var res = new List<SmiTemperaturePoint>();
            if (smi.StartDate == null || smi.SPointPkey == null) return res;
            foreach (var r in m_s.Readings(smi.SPointPkey.Value, smi.StartDate.Value, smi.EndDate ?? DateTime.UtcNow))
            {
                res.Add(new SmiTemperaturePoint { HBRecordNum = res.Count + 1, DpID = res.Count + 1, TimeStamp = r.Key, Temperature = r.Value });
            }
            return res;
        }

        /// <summary>Runs the tests of the shipment's profile on its readings and sets the verdict.</summary>
        private void Recalc(Smi smi)
        {
            var profile = Typed<SmiProfile>("SmiProfiles").Find(p => p.PKey == smi.SmiProfilePkey);
            var points = Points(smi);
            smi.TestResults = new List<SmiTestResult>();
            if (points.Count == 0)
            {
                smi.Verdict = Smi.ESmiVerdict.FailNoData;
                return;
            }
            foreach (var tt in profile?.SmiTests ?? new List<SmiTestTemperature>())
            {
                var r = SmiTemperatureTestCalculator.CalcSmiTest(tt, points, smi.StartDate.Value, smi.EndDate ?? DateTime.UtcNow, smi.TestResults.Count, smi.CalcOffsetMins);
                if (r != null) smi.TestResults.Add(r);
            }
            smi.Verdict = smi.TestResults.Any(r => r.TestResult == SmiTestResult.ETestResult.Failed) ? Smi.ESmiVerdict.Fail : Smi.ESmiVerdict.Pass;
        }

        private object SmiCreate(Call c)
        {
            var req = c.Req<SmiCreateRequestData>();
            var keys = new HashSet<long>(m_s.Subtree(req.AccountContainerPkey).Select(x => x.Pkey));
            var sp = m_s.SPoints.Find(s => s.SP.DeviceID == req.DeviceID && keys.Contains(s.SP.ContainerPkey ?? 0));
            var res = new SmiCreateResponseData();
            if (req.DeviceID == 0)
            {
                res.Result = SmiCreateResult.FailInvalidRequest;
            }
            else if (sp == null)
            {
                res.Result = SmiCreateResult.FailDeviceNotFoundInAccount;
            }
            else if (m_s.Smis.Any(s => s.DeviceID == req.DeviceID && s.EndDate == null && !s.IsDeleted))
            {
                res.Result = SmiCreateResult.FailOpenSmiAlreadyExists;
            }
            else
            {
                var smi = new Smi
                {
                    Pkey = (int)m_s.NextKey(),
                    AccountContainerPkey = req.AccountContainerPkey,
                    CreationDate = DateTime.UtcNow,
                    StartMethod = req.StartMethod,
                    StartDate = req.StartDate,
                    EndDate = req.EndDate,
                    SPointPkey = sp.SPointPkey,
                    TripIDF = req.TripIDF,
                    Origin = req.Origin,
                    ManifestIDF = req.ManifestIDF,
                    DeviceID = req.DeviceID,
                    SmiProfilePkey = req.SmiProfilePkey,
                    CalcOffsetMins = req.StartOffsetMins,
                    DestinationContainerPkey = req.DestinationContainerPkey,
                    Destination = req.Destination,
                    DestinationLocationPKey = req.DestinationLocationPKey,
                    DestinationLocationAreaPKey = req.DestinationLocationAreaPKey,
                    SmiMasterPKey = req.SmiMasterPKey,
                    ShipmentLeg = req.ShipmentLeg,
                    MinimumTripMins = req.MinimumTripMins,
                    ReleaseState = req.ReleaseState
                };
                m_s.Smis.Add(smi);
                res.Result = SmiCreateResult.Created;
                res.CSmi = Copy(smi);
            }
            return res;
        }

        private object SmiStart(Call c)
        {
            var req = c.Req<SmiStartRequestData>();
            var smi = FindSmi(req.SmiPkey);
            var res = new SmiStartResponseData();
            if (smi == null)
            {
                res.Result = SmiStartResult.FailSmiNotFound;
            }
            else if (smi.StartDate != null)
            {
                res.Result = SmiStartResult.FailAlreadyStarted;
            }
            else
            {
                smi.StartDate = req.StartDate;
                smi.Origin = req.Origin ?? smi.Origin;
                smi.ManifestIDF = req.ManifestIDF ?? smi.ManifestIDF;
                res.Result = SmiStartResult.Started;
                res.SSmi = Copy(smi);
            }
            return res;
        }

        private object SmiUpdate(Call c)
        {
            var req = c.Req<SmiUpdateRequestData>();
            var smi = req.Smi == null ? null : FindSmi(req.Smi.Pkey);
            if (smi == null)
            {
                return new SmiUpdateResponseData { Result = ESmiUpdateResult.FailSmiNotFound };
            }
            var created = smi.CreationDate;
            var account = smi.AccountContainerPkey;
            smi.UpdateFrom(req.Smi);
            smi.CreationDate = created;
            smi.AccountContainerPkey = account;
            if (req.UpdateTestResults) smi.TestResults = req.Smi.TestResults;
            if (req.UpdateVerdict) smi.Verdict = req.Smi.Verdict;
            if (req.UpdateCertLevel)
            {
                smi.CertLevel = req.Smi.CertLevel;
                smi.CertDate = req.Smi.CertDate;
                smi.CertUserPkey = req.Smi.CertUserPkey;
            }
            if (req.UpdateReleaseState) smi.ReleaseState = req.Smi.ReleaseState;
            return new SmiUpdateResponseData { Result = ESmiUpdateResult.Updated, Smi = Copy(smi) };
        }

        /// <summary>Ends the shipment (or only certifies it), then recalculates its tests and verdict.</summary>
        private object SmiEnd(Call c)
        {
            var req = c.Req<SmiEndRequestData>();
            var smi = FindSmi(req.SmiPkey);
            var res = new SmiEndResponseData();
            if (smi == null)
            {
                res.Result = ESmiEndResult.FailSmiNotFound;
                return res;
            }
            if (smi.StartDate == null)
            {
                res.Result = ESmiEndResult.FailSmiNotStarted;
                return res;
            }
            if (smi.EndDate != null && !req.CertOnly)
            {
                res.Result = ESmiEndResult.FailSmiAlreadyEnded;
                return res;
            }
            if (!req.CertOnly) smi.EndDate = req.EndDate;
            if (req.CertLevel != Smi.ESmiCertLevel.Unknown)
            {
                smi.CertLevel = req.CertLevel;
                smi.CertDate = req.CertDate ?? DateTime.UtcNow;
                smi.CertUserPkey = req.CertUserPkey ?? c.Session.User.PKey;
            }
            if (req.ReleaseState != null) smi.ReleaseState = req.ReleaseState.Value;
            if (!string.IsNullOrEmpty(req.CertNote))
            {
                AddNote(smi.Pkey, DateTime.UtcNow, req.CertNote, ENoteType.CertNote, c.Session.User);
            }
            Recalc(smi);
            res.Result = ESmiEndResult.Ended;
            res.ESmi = Copy(smi);
            return res;
        }

        private object SmiRead(Call c)
        {
            var req = c.Req<SmiReadRequestData>();
            var smi = Copy(FindSmi(req.SmiPkey));
            var res = new SmiReadResponseData { Smi = smi, Result = ESmiReadResult.SmiRead };
            if (smi == null)
            {
                res.Result = ESmiReadResult.NoReportFound;
                return res;
            }
            if (smi.StartDate == null)
            {
                res.Result = ESmiReadResult.NoReportSmiNotStarted;
            }
            if (req.ForceRecalc && req.RecalcAllowed)
            {
                Recalc(FindSmi(req.SmiPkey));
                smi = res.Smi = Copy(FindSmi(req.SmiPkey));
            }
            smi.TemperaturePoints = req.ReturnTempDataPoints ? Points(smi) : null;
            if (!req.ReturnTests) smi.TestResults = null;
            return res;
        }

        private object SmisRead(Call c)
        {
            var req = c.Req<SmisReadRequestData>();
            var now = DateTime.UtcNow;
            Func<Smi, DateTime?> date = s => req.UseShipmentEndDate ? s.EndDate : req.UseShipmentStartDate ? s.StartDate : s.CreationDate;
            var list = m_s.Smis.Where(s => s.IsDeleted == req.IsDeleted
                && (req.AccountContainerPkey == 0 || s.AccountContainerPkey == req.AccountContainerPkey)
                && (req.SmiPkey == 0 || s.Pkey == req.SmiPkey)
                && (req.DeviceID == 0 || s.DeviceID == req.DeviceID)
                && (string.IsNullOrEmpty(req.TripIDF) || s.TripIDF == req.TripIDF)
                && (string.IsNullOrEmpty(req.Origin) || s.Origin == req.Origin)
                && (string.IsNullOrEmpty(req.ManifestIDF) || s.ManifestIDF == req.ManifestIDF)
                && (req.DestinationContainerPkey == null || s.DestinationContainerPkey == req.DestinationContainerPkey)
                && (!req.NotEndedSmisOnly || s.EndDate == null)
                && (req.MaximumAgeMins == 0 || s.CreationDate >= now.AddMinutes(-req.MaximumAgeMins))
                && (req.FromDate == null || date(s) >= req.FromDate)
                && (req.ToDate == null || date(s) <= req.ToDate))
                .OrderByDescending(s => s.CreationDate).Select(Copy).ToList();
            if (req.MostRecentSmiOnly) list = list.Take(1).ToList();
            return new SmisReadResponseData { Smis = list, Result = list.Count > 0 ? ESmisReadResult.SmisFound : ESmisReadResult.NoMatchingSmis };
        }

        private SmiNote AddNote(int smiPkey, DateTime date, string text, ENoteType type, HBUser user)
        {
            var note = new SmiNote
            {
                Pkey = (int)m_s.NextKey(),
                SmiPkey = smiPkey,
                NoteDate = date,
                Note = text,
                NoteType = type,
                UserPkey = user.PKey,
                Name = user.FirstName + " " + user.LastName
            };
            m_s.SmiNotes.Add(note);
            return note;
        }

        private object SmiNoteCreate(Call c)
        {
            var req = c.Req<SmiNoteCreateRequestData>();
            if (FindSmi(req.SmiPkey) == null)
            {
                return new SmiNoteCreateResponseData { Result = SmiNoteCreateResult.FailTripNotFound };
            }
            var user = req.UserPkey != 0 ? m_s.User(req.UserPkey)?.User ?? c.Session.User : c.Session.User;
            return new SmiNoteCreateResponseData
            {
                Result = SmiNoteCreateResult.Created,
                CSmiNote = AddNote(req.SmiPkey, req.NoteDate, req.Note, req.NoteType, user)
            };
        }

        private object SmiGraph(Call c)
        {
            var req = c.Req<SmiGraphRequestData>();
            var smi = FindSmi(req.SmiPKey);
            if (smi == null || smi.StartDate == null) return new SmiGraphResponseData();
            var profile = Typed<SmiProfile>("SmiProfiles").Find(p => p.PKey == smi.SmiProfilePkey);
            var limits = req.PlotLimitTemperatures && profile?.SmiTests != null
                ? profile.SmiTests.Where(t => t.CalcMethod != SmiTestTemperature.ECalcMethod.Statistics).Select(t => (double?)Deg((double)t.Temperature, req.IsCelsius)).ToArray()
                : new double?[0];
            var points = Points(smi).Select(p => new KeyValuePair<DateTime, double>(p.TimeStamp, Deg((double)p.Temperature, req.IsCelsius))).ToList();
            return new SmiGraphResponseData
            {
                ImageBytes = PngGraph.Plot(req.Width, req.Height, points, smi.StartDate.Value, smi.EndDate ?? DateTime.UtcNow, limits)
            };
        }

        /// <summary>
        /// A gateway upload: the data and a 4-byte additive checksum. The reply is "BN" and TLVs
        /// (key, length, value): status, session id, the stored record id, server time and, last,
        /// the additive checksum of the reply bytes before it.
        /// </summary>
        private byte[] BinPost(IQueryCollection query, byte[] body)
        {
            byte status = 1;
            ulong recordId = 0;
            if (body.Length >= 4)
            {
                uint sum = 0;
                for (int i = 0; i < body.Length - 4; i++) sum += body[i];
                if (sum == BinUtils.PayloadBytesToUInt32(body, body.Length - 4))
                {
                    status = 0;
                    recordId = (ulong)m_s.NextKey();
                    var data = body.Take(body.Length - 4).ToArray();
                    m_s.Uploads.Add(new Upload { Details = Process(data, (long)recordId, query["fname"]), Bytes = data });
                }
            }

            var reply = new List<byte> { (byte)'B', (byte)'N', 1, 1, status };
            var sid = (query["sid"].ToString() ?? "").Take(32).Select(ch => (byte)ch).ToArray();
            reply.AddRange(new byte[] { 2, (byte)sid.Length });
            reply.AddRange(sid);
            if (status == 0)
            {
                var id = new byte[8];
                BinUtils.UInt32ToPayloadBytes((uint)recordId, id, 0);
                BinUtils.UInt32ToPayloadBytes((uint)(recordId >> 32), id, 4);
                reply.AddRange(new byte[] { 5, 8 });
                reply.AddRange(id);
            }
            var t = new byte[4];
            BinUtils.UInt32ToPayloadBytes(DateTimeTools.DateToEpoch(DateTime.UtcNow), t, 0);
            reply.AddRange(new byte[] { 4, 4 });
            reply.AddRange(t);
            uint crc = 0;
            reply.ForEach(b => crc += b);
            BinUtils.UInt32ToPayloadBytes(crc, t, 0);
            reply.AddRange(new byte[] { 3, 4 });
            reply.AddRange(t);
            return reply.ToArray();
        }

        /// <summary>Parses an upload as the data server does and records the outcome.</summary>
        private SourceDataDetails Process(byte[] data, long recordId, string fileName)
        {
            var d = new SourceDataDetails { PKey = recordId, UploadDate = DateTime.UtcNow, FileDesc = fileName ?? "" };
            try
            {
                var parsed = StsParser.ParseGatewayUpload(data, recordId, d.UploadDate);
                d.ProcStatus = parsed.ParsingStatus == EldeLio.SafeTempsSensors.Models.StsUpload.EParsingStatus.Success
                    ? ESourceDataProcStatus.Processed : ESourceDataProcStatus.BadFile;
                if (parsed.GatewayData != null)
                {
                    d.GatewayId = parsed.GatewayData.GatewayID;
                    d.SensorId = parsed.GatewayData.SensorID;
                    d.GatewayName = m_s.GPoints.Find(g => g.GP.DeviceID == d.GatewayId)?.GP.Description ?? "";
                }
                d.RecCount = (parsed.TemperatureRecords?.Count ?? 0) + (parsed.GpsRecords?.Count ?? 0)
                    + (parsed.RepeaterRecords?.Count ?? 0) + (parsed.SensorConfigRecords?.Count ?? 0);
                d.ErrCount = parsed.ParsingErrors?.Count ?? 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("upload " + recordId + ": " + ex.Message);
                d.ProcStatus = ESourceDataProcStatus.Failed;
            }
            return d;
        }
    }
}
