// Stand-in for the company's portal web API: the routes that do more than answer stored rows.
using System;
using System.Collections.Generic;
using System.Linq;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.FsmObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Models.Tdl;
using EldeLio.Utils;

namespace PortalServer
{
    public partial class Portal
    {
        private object Login(Call c)
        {
            var req = c.Req<LoginUserRequestData>();
            var res = new LoginUserResponseData();
            var u = m_s.Users.Find(x => string.Equals(x.UserName, req.UserName, StringComparison.OrdinalIgnoreCase));
            if (u == null)
            {
                res.ResponseCode = LoginUserResponseData.ResponseCodes.UserNotFound;
            }
            else if (u.Password != req.Password)
            {
                res.ResponseCode = LoginUserResponseData.ResponseCodes.InvalidPassword;
            }
            else
            {
                var s = new Session { Token = Guid.NewGuid(), User = u.User, Minutes = req.ExpirationMins > 0 ? req.ExpirationMins : 120 };
                s.Expiry = DateTime.UtcNow.AddMinutes(s.Minutes);
                m_s.Sessions[s.Token] = s;
                c.Context.Response.Cookies.Append(TokenCookie, s.Token.ToString());

                var acc = m_s.Container(u.User.ContainerPKey);
                res.ResponseCode = LoginUserResponseData.ResponseCodes.Success;
                res.SessionToken = s.Token;
                res.HBUser = Public(u.User);
                res.AccountEnabled = !u.User.DeActivated;
                res.UserAccountName = acc?.Description;
                res.UserContainerType = (HBContainerType)(acc?.Type ?? 0);
            }
            return res;
        }

        private object EntityContainers(Call c)
        {
            var req = c.Req<EntityContainersRequestData>();
            var u = c.Session.User;
            var list = (u.IsSuperUser() ? m_s.Containers : m_s.Subtree(u.ContainerPKey))
                .Where(x => x.Type == (byte)HBContainerType.Account || x.Type == (byte)HBContainerType.Org)
                // a child account is one that sits under an organisation
                .Where(x => req.IncludeChildAccounts || m_s.Container(x.ParentContainerPkey ?? 0)?.Type != (byte)HBContainerType.Org)
                .Where(x => string.IsNullOrEmpty(req.NameStartsWith) || x.Description.StartsWith(req.NameStartsWith, StringComparison.OrdinalIgnoreCase));
            if (req.MaxNumberReturned > 0)
            {
                list = list.Take(req.MaxNumberReturned);
            }
            return new EntityContainersResponseData { EntityContainerList = list.ToList() };
        }

        private object EntityDetails(Call c)
        {
            var cont = m_s.Container(c.Id);
            if (cont == null) return null;
            var ap = cont.AdministrativeProperties;
            var res = new EntityDetailsResponseData
            {
                EntityID = cont.Pkey,
                EntityName = cont.Description,
                TzOffset = m_s.TzOffset(cont),
                IsCelsius = ap.IsCelsius,
                DashboardRefreshMins = ap.DashboardRefreshMins,
                LanguageDefault = ap.LanguageDefault,
                UnitofMeasureDefault = ap.UnitofMeasureDefault,
                AccountSpecialty = cont.AccountProperties?.AccountSpecialty ?? HBContainerAccountProperties.HBAccountSpecialty.unknown,
                HasUnitContainers = m_s.Subtree(cont.Pkey).Any(x => x.Type == (byte)HBContainerType.Unit),
                AccountStatus = Status(cont)
            };
            if (ap.OpHours != null) res.OpHours = ap.OpHours;
            return res;
        }

        private HBContainerTree Tree(HBContainer cont)
        {
            if (cont == null) return null;
            var sps = m_s.SPoints.Where(s => s.SP.ContainerPkey == cont.Pkey).ToList();
            sps.ForEach(s => s.AlertsList = m_s.Alerts.Where(a => a.SPointPKey == s.SPointPkey && a.ClearTime == null).ToList());
            var gps = m_s.GPoints.Where(g => g.GP.ContainerPkey == cont.Pkey).ToList();
            gps.ForEach(g => g.AlertsList = m_s.Alerts.Where(a => a.GPointPKey == g.GPointPkey && a.ClearTime == null).ToList());
            return new HBContainerTree
            {
                HBContainer = cont,
                SPointDetailsList = sps,
                GPointDetailsList = gps,
                HBSubContainerTreesList = m_s.Containers.Where(x => x.ParentContainerPkey == cont.Pkey).Select(Tree).ToList(),
                SystemState = m_s.SystemState
            };
        }

        /// <summary>Counts of an account's points, gateways and units by their last state.</summary>
        private AccountStatus Status(HBContainer acc)
        {
            var conts = m_s.Subtree(acc.Pkey);
            var keys = new HashSet<long>(conts.Select(x => x.Pkey));
            var sps = m_s.SPoints.Where(s => keys.Contains(s.SP.ContainerPkey ?? 0)).ToList();
            var gps = m_s.GPoints.Where(g => keys.Contains(g.GP.ContainerPkey ?? 0)).ToList();
            Func<SPDetails, SPointState.ETempState> state = s => m_s.Alerts.Any(a => a.SPointPKey == s.SPointPkey && a.ClearTime == null)
                ? SPointState.ETempState.Critical : (SPointState.ETempState)(s.SPState?.LastTemperatureState ?? 0);
            return new AccountStatus
            {
                ContainerPkey = acc.Pkey,
                BusinessName = acc.AdministrativeProperties.BusinessName ?? acc.Description,
                AccountType = acc.Type,
                TotalSPCnt = sps.Count,
                OKSPCnt = sps.Count(s => state(s) == SPointState.ETempState.OK),
                WarningSPCnt = sps.Count(s => state(s) == SPointState.ETempState.Warning),
                CriticalSPCnt = sps.Count(s => state(s) == SPointState.ETempState.Critical),
                NonReportSPCnt = sps.Count(s => s.SP.IsUsageTypeSet(EUsageType.Automatic) && (s.SPState?.LastTempDate ?? DateTime.MinValue) < DateTime.UtcNow.AddHours(-2)),
                TotalGPCnt = gps.Count,
                OKGPCnt = gps.Count(g => g.GWState?.ReportingStateForProcessing == GatewayState.EStateForProcessing.OK),
                NonReportGPCnt = gps.Count(g => g.GWState?.ReportingStateForProcessing == GatewayState.EStateForProcessing.NotReporting),
                TotalUnitCnt = conts.Count(x => x.Type == (byte)HBContainerType.Unit)
            };
        }

        /// <summary>The devices on the account's storage points (sensors) and gateways.</summary>
        private object AccountDevices(Call c)
        {
            var req = c.Req<AccountDeviceRequestData>();
            var keys = new HashSet<long>(m_s.Subtree(req.ContainerPkey).Select(x => x.Pkey));
            var res = m_s.SPoints.Where(s => s.SP.DeviceID != null && keys.Contains(s.SP.ContainerPkey ?? 0)).Select(s => new AccountDevice
            {
                DeviceID = s.SP.DeviceID.Value,
                CreationDate = s.SP.DeviceInstallDate ?? PortalStore.DataEpoch,
                EnumDeviceType = (short)Device.DevType.HBTemp,
                IsActive = s.SP.IsActiveStatus,
                SPContPkey = s.SPointPkey
            }).Concat(m_s.GPoints.Where(g => g.GP.DeviceID != null && keys.Contains(g.GP.ContainerPkey ?? 0)).Select(g => new AccountDevice
            {
                DeviceID = g.GP.DeviceID.Value,
                CreationDate = g.GP.DeviceInstallDate ?? PortalStore.DataEpoch,
                EnumDeviceType = (short)Device.DevType.WaSP,
                IsActive = !g.GP.IsDeleted,
                GWContPkey = g.GPointPkey
            })).ToList();
            foreach (var d in res)
            {
                d.HexDeviceID = AddressUtils.LongToHex(d.DeviceID, AddressUtils.HexAddressSyntax.Plain);
                d.AccountContainer = req.ContainerPkey;
            }
            // every device here sits on a point or gateway, so none is in "Unassigned Devices"
            return res.Where(d => (req.ReturnAll || d.IsActive) && !req.UnassignedOnly).ToList();
        }

        private object SPointUpdate(Call c)
        {
            var sp = c.Req<SPoint>();
            var stored = m_s.SPoint(sp.Pkey);
            if (stored == null)
            {
                return new SPointUpdateResponseData { Result = UpdateObjectResult.FailNotFound };
            }
            stored.SP = sp;
            return new SPointUpdateResponseData { Result = UpdateObjectResult.Updated, SP = sp };
        }

        /// <summary>Puts points on a storage profile: they take its temperature ranges and trigger.</summary>
        private object SPointsUpdate(Call c)
        {
            var req = c.Req<SPointsUpdateRequestData>();
            var profile = Typed<SPointProfile>("SPointProfiles").Find(p => p.PKey == req.ProfilePkey);
            var sps = (req.SPointPkeyList ?? new List<long>()).Select(m_s.SPoint).ToList();
            if (req.RequestType == SPointsUpdateRequestData.SPointsUpdateRequestType.Unknown)
            {
                return new SPointsUpdateResponseData { Result = SPointsUpdateResponseData.EResult.FailInvalidRequestType };
            }
            if (profile == null || sps.Count == 0 || sps.Contains(null))
            {
                return new SPointsUpdateResponseData { Result = SPointsUpdateResponseData.EResult.FailNotFound };
            }
            foreach (var sp in sps.Select(s => s.SP))
            {
                sp.SPointProfilePKey = profile.PKey;
                sp.SPointProfileDescription = profile.Description;
                sp.TempNormalFrom = (float)profile.TempNormalFrom;
                sp.TempNormalTo = (float)profile.TempNormalTo;
                sp.TempWarningFrom = (float)profile.TempWarningFrom;
                sp.TempWarningTo = (float)profile.TempWarningTo;
                sp.TriggerMinutes = profile.TriggerMinutes;
                sp.TriggerDataPoints = profile.TriggerDataPoints;
                if (req.RequestType == SPointsUpdateRequestData.SPointsUpdateRequestType.UpdateProfilesClearOverides)
                {
                    sp.TempNormFromCustom = sp.TempNormToCustom = sp.TempWarnFromCustom = sp.TempWarnToCustom = null;
                    sp.UseCustomTrigger = false;
                }
            }
            return new SPointsUpdateResponseData { Result = SPointsUpdateResponseData.EResult.Success };
        }

        /// <summary>The account's tasks; with ReturnUserGroupPKeys, each with the user groups it is assigned to.</summary>
        private object ScheduleTasks(Call c)
        {
            var req = c.Req<FsmScheduleTasksReadRequest>();
            var tasks = Typed<FsmScheduleTask>("FsmScheduleTasks").Where(t => t.AdminContainerPkey == req.AdminContainerPkey).ToList();
            var groups = Typed<FsmScheduleTasksUserGroup>("FsmScheduleTasksUserGroups")
                .Where(g => req.AdminOrgMasterPkey == null || g.AdminOrgMasterPkey == req.AdminOrgMasterPkey).ToList();
            foreach (var t in tasks)
            {
                t.UserGroupPKeys = req.ReturnUserGroupPKeys
                    ? groups.Where(g => g.TaskDescriptionID == t.TaskDescriptionID).Select(g => g.UserGroupPKey).ToList()
                    : null;
            }
            return new FsmScheduleTasksReadResponse { FsmScheduleTasks = tasks };
        }

        private object SampleTemperatureCreate(Call c)
        {
            var req = c.Req<SPSampleTemperatureCreateRequest>();
            var samples = req.SPSampleTemperatures ?? new List<SPSampleTemperature> { req.SPSampleTemperature };
            if (samples.Any(s => s == null || m_s.SPoint(s.SPointPkey) == null))
            {
                return new SPSampleTemperatureCreateResponse { Result = CreateObjectResult.FailUnknownError };
            }
            foreach (var s in samples)
            {
                s.Pkey = m_s.NextKey();
                if (s.UserPkey == 0) s.UserPkey = c.Session.User.PKey;
                m_s.SampleTemperatures.Add(s);
                // the newest sample sets the point's state, as an automatic reading would
                var sp = m_s.SPoint(s.SPointPkey);
                if (sp.SPState == null || sp.SPState.LastTempDate == null || sp.SPState.LastTempDate <= s.SampleTime)
                {
                    sp.SPState = s.CalculateSampleTemperatureSPState();
                }
            }
            return new SPSampleTemperatureCreateResponse { Result = CreateObjectResult.Created };
        }

        private object SampleTemperatureRead(Call c)
        {
            var req = c.Req<SPSampleTemperatureReadRequest>();
            req.NormalizeParameters();
            var res = new SPSampleTemperatureReadResponse();
            foreach (var s in m_s.SampleTemperatures.Where(s => req.SpPKeys.Contains(s.SPointPkey) && s.SampleTime >= req.StartDate && s.SampleTime <= req.EndDate))
            {
                var u = m_s.User(s.UserPkey)?.User;
                res.SPSampleTempsAndUsers.Add(new SPSampleTempAndUser
                {
                    Pkey = s.Pkey,
                    SPointPkey = s.SPointPkey,
                    Temperature = s.Temperature,
                    TemperatureDisplay = s.Temperature.ToString("0.0") + " °C",
                    SampleTime = s.SampleTime,
                    SampleTimeDisplay = s.SampleTime.ToString("yyyy-MM-dd HH:mm"),
                    CaptureTime = s.CaptureTime,
                    SampleSourceType = s.SampleSourceType,
                    SampleStatus = s.SampleStatus,
                    SampleStatusDisplay = s.SampleStatus.ToString(),
                    ProbeID = s.ProbeID,
                    ProbeAddress = s.ProbeID != 0 ? AddressUtils.LongToHex(s.ProbeID, AddressUtils.HexAddressSyntax.Smart) : null,
                    MobileID = s.MobileID,
                    UserPkey = s.UserPkey,
                    Notes = s.Notes,
                    UserInitials = s.UserInitials,
                    DisplayUserName = req.IncludeUserName && u != null ? u.FirstName + " " + u.LastName : null,
                    TimeFrame = s.TimeFrame
                });
            }
            return res;
        }

        /// <summary>The point's readings over the asked range; the range comes in the account's local time.</summary>
        private object TempGraph(Call c)
        {
            var req = c.Req<TempGraphRequestData>();
            var acc = m_s.Container(req.CPKey);
            var offset = acc != null ? m_s.TzOffset(acc).UTCOffset : TimeSpan.Zero;
            DateTime from = req.FromDate - offset, to = req.ToDate - offset;
            var points = m_s.Readings(req.SPointId, from, to)
                .Select(r => new KeyValuePair<DateTime, double>(r.Key, Deg((double)r.Value, req.IsCelsius))).ToList();
            var sp = m_s.SPoint(req.SPointId)?.SP;
            var limits = req.PlotAlertLines && sp != null
                ? new double?[] { Deg(sp.TempWarningFrom, req.IsCelsius), Deg(sp.TempWarningTo, req.IsCelsius) }
                : new double?[0];
            return new TempGraphResponseData { ImageBytes = PngGraph.Plot(req.Width, req.Height, points, from, to, limits) };
        }

        private object AlertsReport(Call c)
        {
            var f = c.Req<AlertsFilter>();
            var res = m_s.Alerts.Where(a => (f.AccountPkey == 0 || a.AccountContainerPkey == f.AccountPkey)
                && (!f.OnlyNotCleared || a.ClearTime == null)
                && (f.PKeys == null || f.PKeys.Contains(a.PKey))
                && (f.SPPKeys == null || f.SPPKeys.Contains(a.SPointPKey))
                && (f.CreationTimeFrom == DateTime.MinValue || a.CreationTime >= f.CreationTimeFrom)
                && (f.CreationTimeTo == DateTime.MinValue || a.CreationTime <= f.CreationTimeTo)
                && (f.ClearTimeFrom == DateTime.MinValue || a.ClearTime == null || a.ClearTime >= f.ClearTimeFrom))
                .OrderByDescending(a => a.CreationTime);
            return (f.MaxResults > 0 ? res.Take(f.MaxResults) : res).ToList();
        }

        private object AlertUpdate(Call c)
        {
            var req = c.Req<AlertUpdateRequestData>();
            var a = m_s.Alerts.Find(x => x.PKey == req.AlertPkey);
            var res = new AlertUpdateResponseData { Result = AlertUpdateResponseData.EResult.Success };
            if (a == null)
            {
                res.Result = AlertUpdateResponseData.EResult.FailAlertNotFound;
            }
            else if (req.RequestType == AlertUpdateRequestData.AlertUpdateRequestType.UpdateAcknowledgment)
            {
                if (a.AckTime != null)
                {
                    res.Result = AlertUpdateResponseData.EResult.FailAlertAlreadyAcknowledged;
                }
                else
                {
                    a.AckTime = DateTime.UtcNow;
                    a.AckExpiryTime = a.AckTime.Value.AddMinutes(req.AckMinsToExpiry ?? req.AckHoursToExpiry * 60);
                    a.AckUserPKey = c.Session.User.PKey;
                    a.AckNotes = req.AckNotes;
                }
            }
            else if (req.RequestType == AlertUpdateRequestData.AlertUpdateRequestType.UpdateCorrectiveAction)
            {
                a.CAAbbreviation = req.CAAbbreviation;
                a.CAText = req.CAText;
                a.CAUserInitials = req.CAUserInitials;
                a.CADateTime = req.CADateTime ?? DateTime.UtcNow;
            }
            else
            {
                res.Result = AlertUpdateResponseData.EResult.FailInvalidRequestType;
            }
            return res;
        }

        private object TdlRead(Call c)
        {
            var req = c.Req<TdlLogReadRequestData>();
            var res = new TdlLogReadResponseData();
            var locations = m_s.TdlLocations.Where(l => l.UserName == req.UserName).ToList();
            var loc = locations.Find(l => string.IsNullOrEmpty(req.LocationCd) || l.LocationCd == req.LocationCd);
            if (locations.Count == 0 || locations[0].Password != req.Password)
            {
                res.Result = TdlLogReadResponseData.TdlLogReadResult.Unauthorized;
            }
            else if (loc == null)
            {
                res.Result = TdlLogReadResponseData.TdlLogReadResult.InvalidLocation;
            }
            else
            {
                res.Result = TdlLogReadResponseData.TdlLogReadResult.Success;
                res.State.ReadRequestData = req;
                res.State.UserId = req.UserName;
                res.Data = loc.Data;
                res.Data.AvailableLocations = locations.Select(l => l.LocationCd).ToList();
                res.Data.SelectedLocation = loc.LocationCd;
            }
            return res;
        }

        /// <summary>Saves the written units into the location's log, which later reads return.</summary>
        private object TdlWrite(Call c)
        {
            var req = c.Req<TdlLogWriteRequestData>();
            var rd = req.State?.ReadRequestData;
            var loc = rd == null ? null : m_s.TdlLocations.Find(l => l.UserName == rd.UserName && l.Password == rd.Password && l.LocationCd == rd.LocationCd);
            var res = new TdlLogWriteResponseData();
            if (loc == null || req.LogData?.Units == null)
            {
                res.Result = TdlLogWriteResponseData.TdlLogWriteResult.Unauthorized;
                return res;
            }
            var written = new List<string>();
            foreach (var unit in req.LogData.Units.Where(u => req.UnitsToWrite != null && req.UnitsToWrite.Contains(u.Name)))
            {
                unit.IsSaved = true;
                loc.Data.Units.RemoveAll(u => u.Name == unit.Name);
                loc.Data.Units.Add(unit);
                written.Add(unit.Name);
            }
            res.Status = loc.Data.LogId == null ? TdlLogWriteResponseData.ELogStatus.NewLogCreated : TdlLogWriteResponseData.ELogStatus.LogExistsIgnored;
            loc.Data.LogId = loc.Data.LogId ?? m_s.NextKey();
            res.LogId = loc.Data.LogId.Value;
            res.UnitsWritten = written;
            res.Result = TdlLogWriteResponseData.TdlLogWriteResult.Success;
            return res;
        }
    }
}
