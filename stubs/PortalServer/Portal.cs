// Stand-in for the company's portal web API ({host}/bni/{route}): answers every route of
// EldeLio.Utils.PortalUrlBuilder that a provider posts to, reading and writing the request and
// response models of src/EldeLio, from the data in PortalStore.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using EldeLio.Http;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.FsmObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Models.SrcObjects;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PortalServer
{
    /// <summary>One request to a portal route.</summary>
    public class Call
    {
        public HttpContext Context;
        public string Body;
        /// <summary>The id that some routes append to their address (AccountTree/Read/1001).</summary>
        public long Id;
        public Session Session;

        public T Req<T>() where T : new()
        {
            return JsonConvert.DeserializeObject<T>(Body ?? "", PortalStore.JsonIn) ?? new T();
        }

        public JObject Json => string.IsNullOrWhiteSpace(Body) ? new JObject() : JObject.Parse(Body);
    }

    public partial class Portal
    {
        public const string TokenCookie = "SessionToken";
        private readonly PortalStore m_s;
        private readonly Dictionary<string, Func<Call, object>> m_routes =
            new Dictionary<string, Func<Call, object>>(StringComparer.OrdinalIgnoreCase);
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(PortalStore.JsonIn);
        public bool LogRequests;

        public PortalStore Store => m_s;

        public Portal(PortalStore store)
        {
            m_s = store;
            RegisterRoutes();
        }

        public async Task Handle(HttpContext ctx)
        {
            var path = ctx.Request.Path.Value ?? "";
            var ms = new MemoryStream();
            await ctx.Request.Body.CopyToAsync(ms);
            int status = 200;
            byte[] reply = new byte[0];

            if (path.Equals("/BinPost.ashx", StringComparison.OrdinalIgnoreCase))
            {
                lock (m_s) reply = BinPost(ctx.Request.Query, ms.ToArray());
                ctx.Response.ContentType = "application/octet-stream";
            }
            else
            {
                var parts = path.StartsWith("/bni/", StringComparison.OrdinalIgnoreCase) ? path.Substring(5).Trim('/').Split('/') : new string[0];
                var route = parts.Length >= 2 ? parts[0] + "/" + parts[1] : "";
                long id = 0;
                Func<Call, object> handler;
                if (!m_routes.TryGetValue(route, out handler) || (parts.Length > 2 && !long.TryParse(parts[2], out id)))
                {
                    status = 404;
                }
                else
                {
                    var call = new Call { Context = ctx, Body = Encoding.UTF8.GetString(ms.ToArray()), Id = id };
                    lock (m_s)
                    {
                        call.Session = FindSession(ctx);
                        if (call.Session == null && !route.Equals("LoginUser/Create", StringComparison.OrdinalIgnoreCase))
                        {
                            status = 401;
                        }
                        else
                        {
                            try
                            {
                                var res = handler(call);
                                reply = Encoding.UTF8.GetBytes(res as string ?? JsonConvert.SerializeObject(res));
                                ctx.Response.ContentType = "application/json";
                            }
                            catch (Exception ex)
                            {
                                Console.Error.WriteLine(route + ": " + ex);
                                status = 500;
                            }
                        }
                    }
                }
            }
            if (LogRequests)
            {
                Console.WriteLine("{0:HH:mm:ss} {1} {2} -> {3}", DateTime.Now, ctx.Request.Method, path, status);
            }
            ctx.Response.StatusCode = status;
            await ctx.Response.Body.WriteAsync(reply, 0, reply.Length);
        }

        /// <summary>The live session whose token came in the SessionToken header, or in the cookie set at sign-in.</summary>
        private Session FindSession(HttpContext ctx)
        {
            Guid token;
            var text = ctx.Request.Headers[HttpUtils.SessionTokenHeader].FirstOrDefault() ?? ctx.Request.Cookies[TokenCookie];
            Session s;
            if (text == null || !Guid.TryParse(text, out token) || !m_s.Sessions.TryGetValue(token, out s))
            {
                return null;
            }
            if (s.Expiry < DateTime.UtcNow)
            {
                m_s.Sessions.Remove(token);
                return null;
            }
            s.Expiry = DateTime.UtcNow.AddMinutes(s.Minutes);
            return s;
        }

        private void On(string route, Func<Call, object> handler)
        {
            m_routes[route] = handler;
        }

        /// <summary>
        /// A route that answers the rows of a table that match the request, as TResp: the list
        /// itself, or an object holding it under the property named wrap.
        /// </summary>
        private void Rows<TResp>(string route, string table, string wrap, Func<JObject, JObject, Call, bool> match)
        {
            On(route, c =>
            {
                var q = c.Json;
                var rows = new JArray(m_s.Table(table).Where(r => match(q, r, c)).Select(r => r.DeepClone()));
                JToken res = wrap == null ? (JToken)rows : new JObject { [wrap] = rows };
                return res.ToObject<TResp>(Serializer);
            });
        }

        /// <summary>True when the request leaves the field out (null, empty or 0) or the row holds the same value.</summary>
        private static bool M(JObject q, string field, JObject row, string rowField = null)
        {
            var v = q[field];
            if (v == null || v.Type == JTokenType.Null || v.ToString() == "" || v.ToString() == "0")
            {
                return true;
            }
            return string.Equals(v.ToString(), row[rowField ?? field]?.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        private static bool B(JToken t)
        {
            return t != null && t.Type == JTokenType.Boolean && (bool)t;
        }

        private List<T> Typed<T>(string table)
        {
            return m_s.Table(table).Select(r => r.ToObject<T>(Serializer)).ToList();
        }

        private static HBUser Public(HBUser u)
        {
            if (u == null) return null;
            var copy = JsonConvert.DeserializeObject<HBUser>(JsonConvert.SerializeObject(u));
            copy.Password = null;
            return copy;
        }

        private static byte[] Placeholder(int size, long key)
        {
            var palette = new[] { 0x30A030, 0xE0A000, 0xD02020, 0x2060C0, 0x808080 };
            return new PngGraph(size, size, palette[(int)(Math.Abs(key) % palette.Length)]).Encode();
        }

        private static double Deg(double celsius, bool isCelsius)
        {
            return isCelsius ? celsius : celsius * 9 / 5 + 32;
        }

        private void RegisterRoutes()
        {
            // Sign-in and users
            On("LoginUser/Create", Login);
            On("Logout/Update", c =>
            {
                m_s.Sessions.Remove(c.Session.Token);
                c.Context.Response.Cookies.Delete(TokenCookie);
                return "";
            });
            On("User/Read", c => Public(m_s.User(c.Id)?.User));

            // Accounts, containers, storage points and gateways
            On("EntityContainers/Read", EntityContainers);
            On("EntityFlatTree/Read", c =>
            {
                var req = c.Req<EntityFlatTreeRequestData>();
                var list = m_s.Subtree(req.EntityID).Where(x => x.Type != (byte)HBContainerType.Unit).ToList();
                return list.Count == 0 ? null : new EntityFlatTreeData { OrgID = m_s.OrgOf(req.EntityID), SelectedID = req.EntityID, ListHBContainers = list };
            });
            On("Containers/Read", c => c.Req<List<long>>().Select(m_s.Container).Where(x => x != null).ToList());
            On("EntityDetails/Read", EntityDetails);
            On("AccountTree/Read", c => Tree(m_s.Container(c.Id)));
            On("SubContainers/Read", c => m_s.Subtree(c.Id).Where(x => x.Type == (byte)HBContainerType.Unit).ToList());
            On("OrgStatus/Read", c =>
            {
                var req = c.Req<OrgStatusRequestData>();
                var res = new OrgStatusResponseData { OrgID = req.OrgID };
                res.ListAccountStatuses = m_s.Subtree(req.OrgID).Where(x => x.Type == (byte)HBContainerType.Account).Select(Status).ToList();
                res.CalculateTotals();
                return res;
            });
            On("AccountDevices/Read", AccountDevices);
            On("SPointState/Read", c => m_s.SPoint(c.Id)?.SPState);
            On("SPoint/Update", SPointUpdate);
            On("SPoints/Update", SPointsUpdate);
            On("HBSystemState/Read", c => m_s.SystemState);
            Rows<List<SPointProfile>>("SPointProfiles/Read", "SPointProfiles", null,
                (q, r, c) => (long)r["AccountID"] == c.Id && (!B(q["SelectableOnly"]) || B(r["Selectable"])));

            // Images
            On("Image/Read", c =>
            {
                var req = c.Req<HBImageReadRequest>();
                var res = Typed<HBImage>("HBImages").Where(i => req.ImgTypes != null && req.ImgTypes.Contains(i.ImgType)).ToList();
                foreach (var i in res)
                {
                    long key = i.ImgType * 10 + i.ImgSubType;
                    i.Img32bytes = req.sz32 ? Placeholder(32, key) : null;
                    i.Img48bytes = req.sz48 ? Placeholder(48, key) : null;
                    i.Img64bytes = req.sz64 ? Placeholder(64, key) : null;
                }
                return res;
            });
            On("SPointImages/Read", c =>
            {
                var req = c.Req<SPointImagesReadRequest>();
                var res = new SPointImagesReadResponse();
                res.SPointImages = Typed<SPointImage>("SPointImages").Where(i => req.RequestType == ERequestType.ByAccountOrg
                    ? i.ContainerPkey == req.AccPkey
                    : req.ImagePkeysandVersions.Any(p => p.Key == i.Pkey && i.Version > p.Value)).ToList();
                res.SPointImages.ForEach(i => i.Image = i.Image ?? Placeholder(64, i.Pkey));
                return res;
            });
            On("InstallImage/Read", c =>
            {
                var img = Typed<InstallImage>("InstallImages").Find(i => i.Pkey == c.Id);
                if (img != null) img.Image = img.Image ?? Placeholder(128, img.Pkey);
                return img;
            });

            // Account lookup tables
            Rows<CannedNotesReadResponse>("CannedNotes/Read", "CannedNotes", "CannedNotes",
                (q, r, c) => M(q, "AccountPkey", r, "ContainerPkey") && (B(q["ReturnAllTypes"]) || (string)q["NoteType"] == (string)r["NoteType"]));
            Rows<DataRangesReadResponse>("DataRanges/Read", "DataRanges", "DataRanges", (q, r, c) => M(q, "AdminOrgMasterPkey", r));
            On("SmiProfiles/Read", c =>
            {
                var req = c.Req<SmiProfilesRequestData>();
                var res = Typed<SmiProfile>("SmiProfiles").Where(p => p.AccountID == req.AccountContainerPkey && (!req.SelectableOnly || p.Selectable)).ToList();
                res.ForEach(p => p.SmiTests = req.ReturnTests ? p.SmiTests : null);
                return res;
            });

            // Tasks (FSM)
            On("FsmScheduleTasks/Read", ScheduleTasks);
            Rows<FsmScheduleTasksUserGroupReadResponse>("FsmScheduleTasksUserGroups/Read", "FsmScheduleTasksUserGroups", "FsmScheduleTasksUserGroups",
                (q, r, c) => M(q, "AdminOrgMasterPKey", r, "AdminOrgMasterPkey") && M(q, "TaskDescriptionID", r) && M(q, "UserGroupPKey", r) && M(q, "GroupType", r));
            Rows<FsmScheduleUnitsReadResponse>("FsmScheduleUnits/Read", "FsmScheduleUnits", "FsmScheduleUnits",
                (q, r, c) => M(q, "AdminContainerPkey", r) && M(q, "TaskDescriptionID", r));
            Rows<FsmScheduleItemsReadResponse>("FsmScheduleItems/Read", "FsmScheduleItems", "FsmScheduleItems",
                (q, r, c) => M(q, "AdminContainerPkey", r) && M(q, "TaskDescriptionID", r));
            Rows<FsmAdminActionablesReadResponse>("FsmAdminActionables/Read", "FsmAdminActionables", "FsmAdminActionables",
                (q, r, c) => M(q, "AdminOrgMasterPkey", r));
            Rows<FsmAdminCorrectiveActionReadResponse>("FsmAdminCorrectiveActions/Read", "FsmAdminCorrectiveActions", "FsmAdminCorrectiveActions",
                (q, r, c) => M(q, "AdminOrgMasterPkey", r));
            Rows<FsmAdminUserGroupReadResponse>("FsmAdminUserGroups/Read", "FsmAdminUserGroups", "FsmAdminUserGroups",
                (q, r, c) => M(q, "AdminOrgMasterPkey", r) && M(q, "GroupType", r));
            On("FsmActionableHistory/Create", c =>
            {
                var req = c.Req<FsmActionableHistoryCreateRequest>();
                if (req.FsmAdminActionableHistorys == null || req.FsmAdminActionableHistorys.Count == 0)
                {
                    return new FsmActionableHistoryCreateResponse { Result = UpdateObjectResult.InvalidRequestParameters };
                }
                foreach (var h in req.FsmAdminActionableHistorys)
                {
                    h.PKey = m_s.NextKey();
                    h.UploadDateTime = DateTime.UtcNow;
                    m_s.Table("FsmActionableHistory").Add(JObject.FromObject(h));
                }
                return new FsmActionableHistoryCreateResponse { Result = UpdateObjectResult.Updated };
            });
            On("DeviceConfig/Create", c =>
            {
                var log = c.Req<DeviceConfigLogCreateRequestData>().DeviceConfigLog;
                log.Pkey = (int)m_s.NextKey();
                m_s.Table("DeviceConfigLogs").Add(JObject.FromObject(log));
                return new DeviceConfigLogCreateResponseData { Result = CreateObjectResult.Created };
            });

            // Temperatures and alerts
            On("SampleTemperature/Create", SampleTemperatureCreate);
            On("SampleTemperature/Read", SampleTemperatureRead);
            On("TempHistBySPoint/Read", c =>
            {
                var req = c.Req<TempHistBySPointRequestData>();
                return m_s.Temperatures.Where(t => t.SPointPkey == c.Id && t.Timestamp >= req.StartDate && t.Timestamp <= req.EndDate).ToList();
            });
            On("TempAuditbySPoint/Read", c =>
            {
                // the readings of the points over MaxHours (a day when 0) from ReqDate
                var req = c.Req<TempAuditBySPointRequestData>();
                var end = req.ReqDate.AddHours(req.MaxHours > 0 ? req.MaxHours : 24);
                return m_s.Temperatures.Where(t => req.SPPkeyList != null && req.SPPkeyList.Contains(t.SPointPkey)
                    && t.Timestamp >= req.ReqDate && t.Timestamp < end).ToList();
            });
            On("TempGraph/Read", TempGraph);
            On("AlertsReport/Read", AlertsReport);
            On("Alert/Update", AlertUpdate);

            // Shipments (SMI)
            On("Smi/Create", SmiCreate);
            On("Smi/Start", SmiStart);
            On("Smi/Update", SmiUpdate);
            On("Smi/End", SmiEnd);
            On("Smi/Read", SmiRead);
            On("Smis/Read", SmisRead);
            On("SmiNote/Create", SmiNoteCreate);
            On("SmiNotes/Read", c =>
            {
                var req = c.Req<SmiNotesReadRequestData>();
                var notes = m_s.SmiNotes.Where(n => n.SmiPkey == req.SmiPkey && !n.IsDeleted).OrderBy(n => n.NoteDate).ToList();
                return new SmiNotesReadResponseData { SmiNotes = notes, Result = notes.Count > 0 ? SmiNotesReadResult.NotesFound : SmiNotesReadResult.NoNotesFound };
            });
            On("SmiGraph/Read", SmiGraph);

            // Gateway uploads
            On("SourceData/Read", c =>
            {
                var req = c.Req<SourceDataRequest>();
                var res = new SourceDataResponse();
                foreach (var u in m_s.Uploads.Where(u => u.Details.PKey == req.PKey))
                {
                    var d = JsonConvert.DeserializeObject<SourceDataDetails>(JsonConvert.SerializeObject(u.Details));
                    d.UploadArray = req.ReturnUploadArray ? u.Bytes : null;
                    res.Data.Add(d);
                }
                return res;
            });

            // Temperature logs of the outside log service (relayed by the portal)
            On("TdlTempLog/Read", TdlRead);
            On("TdlTempLog/Write", TdlWrite);
            On("TdlAutomatedSPoints/Read", c => new TdlAutomatedSPointsReadResponse());
        }
    }
}
