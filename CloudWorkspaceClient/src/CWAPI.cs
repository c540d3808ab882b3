/*
 * Calls a remote service broker over HTTPS for a remote-desktop client. The constructor probes two
 * hosts on port 443 and fixes the base address, API version and keys that every later request is
 * built from. Get_UserConnectionDetails fetches the user's connection settings, which
 * WakeOnDemand, Get_RemoteApps and Post_Telemetry then take as input. Get_RemoteApps gets a forms
 * cookie through Negotiate logon, reads the RDWeb feed, and writes a rewritten and optionally
 * signed .rdp file and an .ico file for each RemoteApp into one folder. The two password-reset
 * calls share one way of mapping server error text to result codes, and failures are mostly
 * returned in result objects rather than thrown.
 */
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using NullOps.RdpSigner;
using SharedCrypt;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Web;
using System.Web.Security;
using System.Xml;

using Credential = CredentialManagement.Credential;
using Application = System.Windows.Forms.Application;

namespace Cloud_Workspace_Client
{
    /// <summary>
    /// Every request method reads the address, version and keys that the constructor sets once; no
    /// method changes them later.
    /// </summary>
    public class CWAPI
    {
        /// <summary>
        /// Forms the first path segment of the broker, telemetry and password-reset URIs and is
        /// either "5.4" or "5.2"; WakeOnDemand uses the user's deploymentVersion instead.
        /// </summary>
        public readonly string APIVersion;
        /// <summary>
        /// Set to true only when one of the two TCP probes in the constructor connects within its
        /// one-second wait; if both fail it stays false and the constructor still completes.
        /// </summary>
        public bool CanConnect;
        /// <summary>
        /// Set to true only when the first probe fails and the second probe connects.
        /// </summary>
        public bool UsingLegacyApi;

        /// <summary>
        /// Each request URI is built as new Uri(_BaseAddress, "/..."), so the absolute path given
        /// there replaces any path that this address carries.
        /// </summary>
        private readonly Uri _BaseAddress;
        /// <summary>
        /// Sent in the AuthorizationKey header only by Get_UserConnectionDetails.
        /// </summary>
        private readonly string _BrokerKey;
        /// <summary>
        /// Sent in the AuthorizationKey header by WakeOnDemand, Post_Telemetry and both
        /// password-reset calls.
        /// </summary>
        private readonly string _AuthorizationKey;
        private readonly string _Username;
        private readonly string _Password;
        private readonly string _APIKey;
        /// <summary>
        /// Holds a complete HTTP Basic Authorization header value: the word "Basic", a space, and
        /// the Base64 of username:password.
        /// </summary>
        private readonly string _Base64Creds;
        private bool _Expired { get; set; }
        // The default of FormsAuthentication.FormsCookieName, which Mono can't read outside ASP.NET.
        private const string FormsCookieName = ".ASPXAUTH";
        /// <summary>
        /// Blocks the calling thread while it works: each DNS lookup is waited on synchronously,
        /// and each probe waits up to one second, so the constructor can take the time of two
        /// lookups plus about two seconds. With BetaAPI set, the probes still run and still set
        /// CanConnect and UsingLegacyApi, but the address and version come from the beta branch.
        /// </summary>
        public CWAPI(bool BetaAPI)
        {

            // Try to use API 5.4, if that's offline, we will fall back to the legacy API
            bool API54Online = false;

            // Resolve the API address, and make sure it is reachable.
            var Address = IPAddress.Parse("0.0.0.0");
            try
            {
                // The probe socket below is IPv4, and only the first address in the resolved list
                // is tried.
                Address = Dns.GetHostEntryAsync("api.broker.example").GetAwaiter().GetResult().AddressList[0];
            }
            catch (SocketException)
            {
                /* do nothing */
            }

            // The probe only opens a TCP connection to the HTTPS port; no TLS handshake or HTTP
            // request is made.
            var EP = new IPEndPoint(Address, 443);
            using (var Sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                // Starts a non-blocking connect so that the wait below can put a limit on how long
                // it takes.
                var Result = Sock.BeginConnect(EP, null, null);

                // The handle is signalled when the attempt ends in either success or failure, and
                // the wait gives up after 1000 ms.
                if (Result.AsyncWaitHandle.WaitOne(1000, true))
                {
                    // Needed because a refused connection also signals the handle; only a socket
                    // that really connected counts as reachable.
                    if (Sock.Connected)
                    {
                        // Ends the asynchronous operation, then sets both flags in one assignment.
                        Sock.EndConnect(Result);

                        API54Online = CanConnect = true;
                    }
                }
                else
                {
                    // On timeout the socket is closed while the connect is still pending, which
                    // ends the attempt before the using block disposes it.
                    Sock.Close();
                }
            }

            // The legacy host is probed only when the primary probe did not connect within its
            // second.
            if (!API54Online)
            {
                // Fall back to the legacy API
                Address = IPAddress.Parse("0.0.0.0");

                try
                {
                    Address = Dns.GetHostEntryAsync("legacy-api.broker.example").GetAwaiter().GetResult().AddressList[0];
                }
                catch (SocketException)
                {
                    /* do nothing */
                }

                EP = new IPEndPoint(Address, 443);
                using (var Sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    var Result = Sock.BeginConnect(EP, null, null);

                    // Same one-second limit and Connected check as the first probe.
                    if (Result.AsyncWaitHandle.WaitOne(1000, true))
                    {
                        if (Sock.Connected)
                        {
                            Sock.EndConnect(Result);

                            CanConnect = true;
                            UsingLegacyApi = true;
                        }
                    }
                    else
                    {
                        Sock.Close();
                    }
                }

            }

            // The beta branch fixes both the address and version 5.4 whatever the probes found.
            if (BetaAPI)
            {
                _BaseAddress = new Uri("https://dev-api.broker.example");
                APIVersion = "5.4";
                _BrokerKey = "<AUTHORIZATION_KEY>";
                _AuthorizationKey = "<AUTHORIZATION_KEY>";
            }
            else
            {
                // Address and version follow the first probe only. If it connected, the primary
                // host and "5.4" are used; in every other case, including both probes failing, the
                // legacy host and "5.2" are used. Example: the primary times out and the legacy
                // host connects, giving the legacy address, "5.2", UsingLegacyApi true and
                // CanConnect true; if both fail, the address and version are the same but
                // CanConnect is false.
                if (API54Online) _BaseAddress = new Uri("https://api.broker.example");
                else _BaseAddress = new Uri("https://legacy-api.broker.example");

                if (API54Online) APIVersion = "5.4";
                else APIVersion = "5.2";

                // The keys depend only on the beta flag and not on which host answered.
                _BrokerKey = "<BROKER_KEY>";
                _AuthorizationKey = "<AUTHORIZATION_KEY>";
            }

            // The API Credentials are hardcoded into every copy of the Cloud Workspace client.
            _Username = Library.APIUsername;
            _Password = Library.APIPassword;
            _APIKey = Library.APIKey;
            // Example of the format: username "u" and password "p" give "Basic " followed by the
            // Base64 of "u:p".
            _Base64Creds = "Basic " + Base64.Encode(_Username + ":" + _Password);

        }

        /// <summary>
        /// Returns a details object in all the cases handled here; the caller checks APIErrorNumber
        /// and APIErrorMsg instead of catching. On success the object comes from the server's JSON,
        /// and on failure it is the starting object below with error fields filled in.
        /// </summary>
        public async Task<UserConnectionDetails> Get_UserConnectionDetails(string Username, string Password = "")
        {
            // Contains selected Connection Data
            var Info = new UserConnectionDetails { Username = Username };

            // With the default empty password, Info.Password stays null on the failure paths; the
            // success path below sets it even when the password is empty.
            if (Password != "") Info.Password = Crypt.ToSecureString(Password);

            try
            {
                // Example: version "5.4" and username "jane@company" give
                // /5.4/ServiceBroker/Detailed?Username=jane%40company&IncludeRemoteApplications=true,
                // with the username URL-encoded.
                var Address = new Uri(_BaseAddress, "/" + APIVersion + "/ServiceBroker/Detailed" +
                      "?Username=" + HttpUtility.UrlEncode(Username) +
                      "&IncludeRemoteApplications=true");

                var Request = (HttpWebRequest)WebRequest.Create(Address);
                Request.Method = "GET";
                Request.ContentType = "application/json";
                // Uses the broker key, not the authorization key that the other calls send.
                Request.Headers.Add("AuthorizationKey", _BrokerKey);
                // The password goes in a header, not the address, which proxies and server logs record.
                Request.Headers.Add("Password", HttpUtility.UrlEncode(Password));
                Request.Timeout = 30000;

                // An HTTP error status makes this await throw WebException, which the handler
                // below maps to an error number.
                var Response = await Request.GetResponseAsync();
                // Closes the pooled connections of this request's group once the response arrives,
                // so the next request opens a new connection; every request in this class does the
                // same.
                Request.ServicePoint.CloseConnectionGroup(Request.ConnectionGroupName);

                // The deserialized object replaces Info entirely, so anything set on the earlier
                // Info is lost unless it is set again below.
                using (var S = Response.GetResponseStream())
                using (var R = new StreamReader(S))
                    Info = JsonConvert.DeserializeObject<UserConnectionDetails>(R.ReadToEnd());

                // The response may not carry these values, so the caller's username and password
                // are put back on the new object.
                Info.Username = Username;
                Info.Password = Crypt.ToSecureString(Password);

                // Build the AD logon name if needed
                if (string.IsNullOrWhiteSpace(Info.samAccountName))
                {
                    // Example: username "jane@company" with CompanyCode "XYZ" gives "jane.XYZ"; a
                    // username without '@' is used whole before the dot.
                    Info.samAccountName = Username.Split('@')[0] + "." + Info.CompanyCode;
                    if (Library.RegistryData.LogLevel > 1) Log.Add("samAccountName is empty, setting to username and companyCode.");
                }
            }
            catch (WebException WebEx)
            {
                // Covers two cases: a WebException that carries an HTTP response, which is mapped
                // by status, and one that carries none.
                try
                {
                    // With no HTTP response (a DNS failure, a refused connection or a timeout),
                    // WebEx.Response is null and this line throws, which sends control to the
                    // catch that reports 404. Error number 404 therefore means no response at all.
                    var StatusCode = ((HttpWebResponse)WebEx.Response).StatusCode;

                    switch (StatusCode)
                    {
                        // An HTTP 404 from the broker means the username is unknown and is
                        // reported as error number 1.
                        case HttpStatusCode.NotFound:
                            Info.APIErrorMsg = "Username Not Found";
                            Info.APIErrorInfo = "Your username will include name and company. Example: jane@company";
                            Info.APIErrorEx = WebEx.ToString();
                            Info.APIErrorNumber = 1;
                            break;
                        // Any other HTTP error status, such as 401 or 500, is reported as 569.
                        default:
                            Info.APIErrorMsg = "Failed to Connect (569)";
                            Info.APIErrorInfo = "Please try again. If the issue continues, please contact your Support Team (Error 569).";
                            Info.APIErrorEx = WebEx.ToString();
                            Info.APIErrorNumber = 569;
                            break;
                    }
                }
                catch (Exception WebExEx)
                {
                    // Reached when the WebException has no response object, so the status could
                    // not be read.
                    Info.APIErrorMsg = "Failed to Connect (404)";
                    Info.APIErrorInfo = "Please try again. If the issue continues, please contact your Support Team (Error 404).";
                    Info.APIErrorEx = WebExEx.ToString();
                    Info.APIErrorNumber = 404;
                }
            }
            catch (Exception Ex)
            {
                // Catches failures outside the web call, such as a JSON deserialization error.
                // Only this path writes the exception to the log.
                Info.APIErrorMsg = "Failed to Connect (569)";
                Info.APIErrorInfo = "Please try again. If the issue continues, please contact your Support Team (Error 569).";
                Info.APIErrorEx = Ex.ToString();
                Log.Add(Ex, "Failed to get user info!");
                Info.APIErrorNumber = 569;
            }

            // Send data to the log if data logging is enabled
            if (Library.RegistryData.LogLevel > 1)
            {
                // Copy is shallow, but the assignments below put new values on the copy, so the
                // Info that is returned keeps its real password and certificate password;
                // Timestamp is set only on the logged copy.
                var LogData = Info.Copy();
                LogData.Password = Crypt.ToSecureString("removed");
                LogData.RDPCertificatePassword = "removed";
                LogData.Timestamp = DateTime.Now.ToString();
                Log.Add(JsonConvert.SerializeObject(LogData));
            }

            // Returns the Info object. Errors are returned through Info.
            return Info;
        }

        /// <summary>
        /// Makes a PUT that asks for the user's services to start without waiting, then polls with
        /// GET until the body reads true or ten minutes pass. The URI version comes from
        /// User.deploymentVersion, and CompanyCode is added to the query without encoding.
        /// </summary>
        public async Task<WakeOnDemandResults> WakeOnDemand(UserConnectionDetails User)
        {
            var Results = new WakeOnDemandResults() { StartTime = DateTime.Now.ToString() };

            try
            {
                var Address = new Uri(_BaseAddress, "/" + User.deploymentVersion + "/ServiceBroker/WakeOnDemand" +
                                                   "?CompanyCode=" + User.CompanyCode +
                                                   "&RequestedBy=" + HttpUtility.UrlEncode(User.Username) +
                                                   "&WaitForStart=false" +
                                                   "&Username=" + HttpUtility.UrlEncode(User.Username));

                var Request = (HttpWebRequest)WebRequest.Create(Address);
                // The PUT has no body, which is why ContentLength is 0.
                Request.Method = "PUT";
                Request.ContentType = "application/json";
                Request.Headers.Add("AuthorizationKey", _AuthorizationKey);
                // The first request allows five minutes, and each poll below allows two.
                Request.Timeout = 300000;
                Request.ContentLength = 0;

                // Declared dynamic, so StatusCode, StatusDescription and Close are resolved at run
                // time, which is what the RuntimeBinder import supports.
                dynamic Response = await Request.GetResponseAsync() as HttpWebResponse;
                Request.ServicePoint.CloseConnectionGroup(Request.ConnectionGroupName);
                // HTTP error statuses have already thrown WebException by this point, so this
                // branch only handles other success or redirect codes. Example: 202 returns
                // Successful false with the server's status description and no EndTime.
                if (Response.StatusCode != HttpStatusCode.OK)
                {
                    Results.Successful = false;
                    Results.StatusDescription = Response.StatusDescription;
                    Response.Close();
                    if (Library.RegistryData.LogLevel > 1) Log.Add(JsonConvert.SerializeObject(Results));
                    return Results;
                }
                Response.Close();

                // API will return TRUE when everything is started.
                var ServicesAvailable = false;

                // The deadline is ten minutes after the PUT returns. It is checked only at the top
                // of the loop, so a slow last poll and its delay can run past it.
                var Timeout = DateTime.Now.AddMinutes(10);
                while (!ServicesAvailable && DateTime.Now < Timeout)
                {
                    // The poll URI leaves out RequestedBy and WaitForStart and carries only the
                    // company and the user.
                    Address = new Uri(_BaseAddress, "/" + User.deploymentVersion + "/ServiceBroker/WakeOnDemand" +
                                                    "?CompanyCode=" + User.CompanyCode +
                                                    "&Username=" + HttpUtility.UrlEncode(User.Username));

                    Request = (HttpWebRequest)WebRequest.Create(Address);
                    Request.Method = "GET";
                    Request.ContentType = "application/json";
                    Request.Headers.Add("AuthorizationKey", _AuthorizationKey);
                    Request.Timeout = 120000;
                    Request.ContentLength = 0;
                    Response = await Request.GetResponseAsync();

                    Request.ServicePoint.CloseConnectionGroup(Request.ConnectionGroupName);
                    dynamic S;
                    // bool.TryParse accepts "true" or "false" in any letter case with whitespace
                    // around it. Any other body, including a JSON-quoted "true", leaves
                    // ServicesAvailable false, and polling goes on.
                    using (S = Response.GetResponseStream())
                    using (var R = new StreamReader(S))
                        bool.TryParse(R.ReadToEnd(), out ServicesAvailable);

                    // Even after true, the loop waits 25 seconds before it ends; between false
                    // polls it waits 10 seconds. Example: true on the third poll gives two
                    // 10-second waits and then the 25-second wait before the method returns.
                    if (ServicesAvailable) await Task.Delay(25000);
                    else await Task.Delay(10000);
                }

                // Successful is the last polled value, so it is false only when the deadline
                // passed without a true body.
                Results.Successful = ServicesAvailable;
                if (!Results.Successful) Results.StatusDescription = "Timed out while waiting for server response.";
                Results.EndTime = DateTime.Now.ToString();
                if (Library.RegistryData.LogLevel > 1) Log.Add(JsonConvert.SerializeObject(Results));
                return Results;
            }
            catch (Exception Ex)
            {
                // Any exception, including a WebException from the PUT or from a poll, ends the
                // method with Successful false, the exception stored and StatusDescription left
                // unset.
                Results.Successful = false;
                Results.Exception = Ex;
                Results.EndTime = DateTime.Now.ToString();
                if (Library.RegistryData.LogLevel > 1) Log.Add(JsonConvert.SerializeObject(Results));
                return Results;
            }
        }

        /// <summary>
        /// Downloads one deployment's RemoteApp icons and .rdp files into a folder named after the
        /// feed's publisher and gathers the credential targets they need. A failure for a single
        /// app is logged and skipped; a failure before the app loop returns a new object with
        /// Failed set.
        /// </summary>
        public async Task<RemoteAppService> Get_RemoteApps(string RemoteAppURL, UserConnectionDetails User, UserData Data, byte[] RDPCertificate, string RDPCertificatePassword)
        {
            var RAData = new RemoteAppService();
            RAData.RemoteAppURL = RemoteAppURL;

            try
            {
                RAData.RemoteResources = new Uri(RAData.RemoteAppURL + "/RDWeb/Feed/webfeed.aspx");

                /* Connect to the deployment RDWeb feed using a forms authentication cookie */
                var Cookie = _GetFormsAuthenticationCookie(RAData.RemoteResources.ToString(), User.Username, Crypt.ToInsecureString(User.Password));
                // The cookie request and the feed request are synchronous, so they block the
                // current thread up to their timeouts before the first await below.
                var Xml = _GetConnectionXml(RAData.RemoteResources.ToString(), Cookie);

                // Parse the XML
                var XD = new XmlDocument();
                // Malformed feed XML throws here and is caught by the outer catch, which returns a
                // Failed result.
                XD.LoadXml(Xml);

                // Declare the MSTSC XML Namespace
                var NMgr = new XmlNamespaceManager(XD.NameTable);
                // Binds the "res" prefix to the feed namespace; the XPath queries below match
                // nothing without it.
                NMgr.AddNamespace("res", Library.MSXmlNS);

                // Get the App Service name
                RAData.AppServiceName = XD.SelectSingleNode("//res:Publisher", NMgr).Attributes.GetNamedItem("Name").Value;

                // And the directory file path
                RAData.AppServiceDirectory = _PathInFolder(SharedLibrary.RemoteAppPath, RAData.AppServiceName);

                // Build a centralized path that we can save files to - this way we can make sure all the various App Services Published are being updates
                Directory.CreateDirectory(RAData.AppServiceDirectory);

                // We start by selecting RDWeb feed nodes that contain RemoteApps. Note that there are other nodes that contain RemoteDesktops
                var RANodes = XD.SelectNodes("//res:Resource[contains(@Type,'RemoteApp')]", NMgr);

                // Build the list of Remote Applications from the RDWeb feed
                foreach (XmlNode RANode in RANodes)
                {
                    // Each feed node gets its own try. If an attribute or child node is missing,
                    // the initializer below throws before Add, so no entry is made. If a download
                    // or signing step fails later, the entry stays in RemoteApps, and its files
                    // are then spared by the purge below.
                    try
                    {
                        // RDWeb has an annoying habit of leaving off the .ico extension on icon file names
                        // so we need to construct new icon file names with a .ico extension to preserve compatibility with the
                        // start menu and file explorer. Otherwise the shortcut icons will appear as a white box.
                        RAData.RemoteApps.Add(new RemoteApp()
                        {
                            Id = RANode.Attributes["ID"].InnerText,
                            Title = RANode.Attributes["Title"].InnerText,
                            PngURI = RANode.SelectSingleNode("res:Icons/res:IconRaw[contains(@FileType,'Ico')]", NMgr).Attributes["FileURL"].InnerText,
                            RdpURI = RANode.SelectSingleNode("res:HostingTerminalServers/res:HostingTerminalServer/res:ResourceFile[contains(@FileExtension,'.rdp')]", NMgr).Attributes["URL"].InnerText
                        });

                        // Assemble the RemoteApp from the various sources and embed a few things for good measure
                        var ThisApp = RAData.RemoteApps.Last();

                        // The icon URL in the feed may be relative and is resolved against the
                        // feed address, and the forms cookie is attached to the request by hand.
                        var Request = (HttpWebRequest)WebRequest.Create(new Uri(RAData.RemoteResources, ThisApp.PngURI).ToString());
                        Request.CookieContainer = new CookieContainer();
                        Request.ReadWriteTimeout = 1 * 60000;
                        Request.Timeout = 1 * 60000;
                        // The cookie's domain is set to the request host so that the container
                        // sends it on this request.
                        Request.CookieContainer.Add(new Cookie(FormsCookieName, Cookie, "/", Request.RequestUri.Host));
                        var Response = await Request.GetResponseAsync();
                        Request.ServicePoint.CloseConnectionGroup(Request.ConnectionGroupName);

                        using (var S = Response.GetResponseStream())
                        using (var MS = new MemoryStream())
                        {
                            // The response is buffered fully in memory, then written to Title plus
                            // .ico. FileMode.Create replaces any icon already there.
                            S.CopyTo(MS);
                            using (var FS = new FileStream(_PathInFolder(RAData.AppServiceDirectory, ThisApp.Title + ".ico"), FileMode.Create))
                            {
                                // The buffer length is converted to int by going through a string,
                                // so a body longer than int.MaxValue bytes makes int.Parse throw,
                                // which fails this app.
                                FS.Write(MS.ToArray(), 0, int.Parse(MS.Length.ToString()));
                                FS.Flush();
                                FS.Close();
                            }
                        }

                        // Download the RDP Files
                        Request = (HttpWebRequest)WebRequest.Create(new Uri(RAData.RemoteResources, ThisApp.RdpURI).ToString());
                        // The RDP file request uses the same cookie and the same one-minute limits
                        // as the icon request.
                        Request.CookieContainer = new CookieContainer();
                        Request.ReadWriteTimeout = 1 * 60000;
                        Request.Timeout = 1 * 60000;
                        Request.CookieContainer.Add(new Cookie(FormsCookieName, Cookie, "/", Request.RequestUri.Host));
                        Response = await Request.GetResponseAsync();
                        Request.ServicePoint.CloseConnectionGroup(Request.ConnectionGroupName);

                        // Writes Title plus .rdp through _PathInFolder, overwriting the file. A
                        // title whose path leaves the folder throws, and that app is skipped.
                        using (var S = Response.GetResponseStream())
                        using (var SR = new StreamReader(S))
                        using (var SW = new StreamWriter(_PathInFolder(RAData.AppServiceDirectory, ThisApp.Title + ".rdp"), false))
                        {
                            // Reads until Peek reports the end of the stream, and handles one line
                            // at a time.
                            while (SR.Peek() >= 0)
                            {
                                // Apart from the rewrite chain, each line is checked for alternate
                                // full address, gatewayhostname and workspace id. The text after
                                // the prefix becomes a "TERMSRV/" target, and a VDSCred is added
                                // only if no entry already holds a credential with that target.
                                // Example: "gatewayhostname:s:gw.host" gives TERMSRV/gw.host,
                                // added once for all the apps.
                                var Line = SR.ReadLine();

                                // Only the first matching rule applies to a line. Printer
                                // redirection is set to 0 when ThinPrint is preferred and to 1
                                // otherwise, and both credential prompts are turned off. Existing
                                // signscope and signature lines are dropped, because the file has
                                // been edited and an old signature would no longer match; signing
                                // below adds new ones.
                                if (Line.Contains("redirectprinters:i:"))
                                    SW.WriteLine(string.Format("redirectprinters:i:{0}", Data.Preferences.UseThinPrint ? 0 : 1));
                                else if (Line.Contains("prompt for credentials on client:i:"))
                                    SW.WriteLine("prompt for credentials on client:i:0");
                                else if (Line.Contains("promptcredentialonce:i:"))
                                    SW.WriteLine("promptcredentialonce:i:0");
                                else if (!Line.StartsWith("signscope") && !Line.StartsWith("signature"))
                                    SW.WriteLine(Line);

                                // Build the list of unique credential types needed by all remote applications from the information provided by CWMS
                                if (Line.Contains("alternate full address:s:"))
                                    if (RAData.Credentials.Where(cred => cred.Credentials.Any(c => c.Target.Equals("TERMSRV/" + Line.Replace("alternate full address:s:", "")))).FirstOrDefault() == null)
                                        RAData.Credentials.Add(new VDSCred(User, "TERMSRV/" + Line.Replace("alternate full address:s:", "")));

                                // Build the list of unique credential types needed by all remote applications from the information provided by CWMS
                                if (Line.Contains("gatewayhostname:s:"))
                                    if (RAData.Credentials.Where(cred => cred.Credentials.Any(c => c.Target.Equals("TERMSRV/" + Line.Replace("gatewayhostname:s:", "")))).FirstOrDefault() == null)
                                        RAData.Credentials.Add(new VDSCred(User, "TERMSRV/" + Line.Replace("gatewayhostname:s:", "")));

                                // Build the list of unique credential types needed by all remote applications from the information provided by CWMS
                                if (Line.Contains("workspace id:s:"))
                                    if (RAData.Credentials.Where(cred => cred.Credentials.Any(c => c.Target.Equals("TERMSRV/" + Line.Replace("workspace id:s:", "")))).FirstOrDefault() == null)
                                        RAData.Credentials.Add(new VDSCred(User, "TERMSRV/" + Line.Replace("workspace id:s:", "")));
                            }
                        }

                        // Sign the RDP file with the CWMS certificate if appropriate 
                        if (!string.IsNullOrWhiteSpace(User.RDPCertificatePassword) || User.RDPCertificate.Count() != 0)
                        {
                            // Signing runs when the user has a certificate password or non-empty
                            // certificate bytes. The bytes and password are loaded as an
                            // X509Certificate2, and the written file path is passed to
                            // RdpSigner.SignFile.
                            var Certificate = new X509Certificate2(User.RDPCertificate, User.RDPCertificatePassword);
                            RdpSigner.SignFile(_PathInFolder(RAData.AppServiceDirectory, ThisApp.Title + ".rdp"), Certificate);
                        }
                    }
                    catch (Exception Ex)
                    {
                        // After the log entry the loop moves on to the next node, and the overall
                        // result still reports success.
                        Log.Add(Ex, $"Cloud_Workspace_Client.CWAPI.Get_RemoteAppList() - failed to build node {RANode}");
                    }
                }

                // Purge unused files
                var Files = new DirectoryInfo(RAData.AppServiceDirectory).GetFiles();
                // Only top-level files are checked. A file is kept when its name contains any app
                // Title as a substring, and otherwise it is deleted, with delete errors ignored.
                // Example: with titles "Excel" and "Paint", "Word.rdp" is deleted, while
                // "Excel.ico" and also "Excel Viewer.rdp" are kept.
                foreach (var f in Files)
                {
                    var assigned = RAData.RemoteApps.Where(ra => f.Name.Contains(ra.Title)).FirstOrDefault();

                    if (assigned != null)
                        continue;

                    try
                    {
                        f.Delete();
                    }
                    catch { }
                }

                // Returns the object built up during the loop, including apps whose downloads
                // failed after they were added.
                return RAData;
            }
            catch (Exception Ex)
            {
                // A failure before or after the app loop, such as in the cookie, feed, XML, folder
                // or listing step, throws away what was gathered and returns only Failed and the
                // error text.
                Log.Add(Ex, "Cloud_Workspace_Client.CWAPI.Get_RemoteAppList()");
                return new RemoteAppService() { Failed = true, Error = Ex.ToString() };
            }
        }

        /// <summary>
        /// Joins a folder and a name with a backslash and throws IOException if the full path falls
        /// outside the folder. Callers then use the returned path, which is the joined text and not
        /// the normalized one.
        /// </summary>
        private static string _PathInFolder(string Folder, string Name)
        {
            var Path_ = Folder + "\\" + Name;
            // Adding a separator before normalizing makes Root name the folder itself, with a
            // trailing separator.
            var Root = Path.GetFullPath(Folder + Path.DirectorySeparatorChar);
            // Root must end in a separator so that the prefix test matches whole folder names.
            // Without it, "C:\Apps\Svc2\x" would pass for folder "C:\Apps\Svc".
            if (!Root.EndsWith(Path.DirectorySeparatorChar.ToString())) Root += Path.DirectorySeparatorChar;
            // Example: folder "C:\Apps\Svc" and name "..\x.rdp" resolve to "C:\Apps\x.rdp", which
            // does not start with "C:\Apps\Svc\", so the call throws. The comparison ignores
            // letter case.
            if (!Path.GetFullPath(Path_).StartsWith(Root, StringComparison.OrdinalIgnoreCase))
                throw new IOException("The name '" + Name + "' does not resolve to a location inside " + Root);
            return Path_;
        }

        /// <summary>
        /// Makes a synchronous GET of the feed with the forms cookie and returns the raw body. An
        /// HTTP error status throws WebException to the caller, and no timeout is set here, so the
        /// request's default timeout applies.
        /// </summary>
        private static string _GetConnectionXml(string ConnectionUrl, string FormsAuthenticationCookie)
        {
            var Xml = "";
            var Request = (HttpWebRequest)WebRequest.Create(ConnectionUrl);
            Request.CookieContainer = new CookieContainer();
            // The cookie is added to the container for the request host at path "/", so the
            // container sends it on this request.
            Request.CookieContainer.Add(new Cookie(FormsCookieName, FormsAuthenticationCookie, "/", Request.RequestUri.Host));
            var Response = (HttpWebResponse)Request.GetResponse();
            Request.ServicePoint.CloseConnectionGroup(Request.ConnectionGroupName);

            using (var STR = new StreamReader(Response.GetResponseStream()))
            {
                Xml = STR.ReadToEnd();
            }
            return Xml;
        }

        /// <summary>
        /// Logs on to the feed with Negotiate and returns the value of the forms authentication
        /// cookie that the exchange sets. The container gathers cookies from every response,
        /// including redirects. If the cookie is missing, the lookup below returns null and .Value
        /// throws to the caller.
        /// </summary>
        private static string _GetFormsAuthenticationCookie(string ConnectionUrl, string Username, string Password)
        {
            // Setup our Request and Credential Cache
            var Credentials = new NetworkCredential(Username, Password);
            var Request = (HttpWebRequest)WebRequest.Create(ConnectionUrl);
            Request.CookieContainer = new CookieContainer();
            var CredCache = new CredentialCache();
            // The credentials are offered only for Negotiate challenges from URIs under the feed
            // address; other schemes get none.
            CredCache.Add(new Uri(ConnectionUrl), "Negotiate", Credentials);
            Request.Credentials = CredCache;
            // Redirects are followed, and cookies set along the way go into the same container.
            Request.AllowAutoRedirect = true;
            Request.ReadWriteTimeout = 30 * 1000;
            Request.Timeout = 30 * 1000;

            // Submit the Request for the forms authentication cookie
            var Response = (HttpWebResponse)Request.GetResponse();
            // The response must come back before cookies are read, because the container is filled
            // as responses arrive.
            Request.ServicePoint.CloseConnectionGroup(Request.ConnectionGroupName);

            // The feed sets the forms authentication cookie; its value is what later requests carry.
            using (var Stream = new StreamReader(Response.GetResponseStream()))
            {
                // The body is read and thrown away; only the cookie that came with the response is
                // needed.
                Stream.ReadToEnd();
                Stream.Close();
                // The cookie is looked up for the original request URI, so it must apply to that
                // host and path even after redirects.
                return Request.CookieContainer.GetCookies(Request.RequestUri)[FormsCookieName].Value;
            }
        }

        /// <summary>
        /// Gathers client data, the public address and gateway connect times, then POSTs them as
        /// JSON. The method contains no await, so all of it, including 20 blocking connects, runs
        /// before the returned task completes. Each stage catches its own errors, so a failed stage
        /// leaves its fields empty without stopping later stages.
        /// </summary>
        public async Task Post_Telemetry(UserConnectionDetails User, bool BetaAPI)
        {
            var Data = new CWTelemetryData();
            Data.Username = User.Username;
            // Example: CPUName is set to the JSON {"APIVersion":"5.4"} in place of a processor
            // name.
            Data.CPUName = JsonConvert.SerializeObject(new { APIVersion });
            // CPUManufacturer holds the user's company code as JSON in the same way.
            Data.CPUManufacturer = JsonConvert.SerializeObject(new { User.CompanyCode });

            try
            {
                // Reads the public address as plain text from an external service; on any failure
                // IPAddress stays null.
                Data.IPAddress = new WebClient().DownloadString("https://api.ipify.org");
            }
            catch { /* do nothing */ }

            // Measure the connection times to the RD gateway
            try
            {
                // Any failure in this block, whether DNS, connect or disconnect, abandons it. The
                // diagnostics object then keeps only the gateway address, because the times are
                // set after the loop.
                Data.NetworkDiagnostics = new NetworkDiagnostics();
                Data.NetworkDiagnostics.RDGatewayAddress = User.SecureGatewayAddress;

                double Max = 0;
                // Starts at 999 ms, so if every connect takes 999 ms or more the reported minimum
                // stays 999.
                double Min = 999;
                // Uses the first resolved address of the gateway with an IPv4 socket on port 443.
                var EP = new IPEndPoint(Dns.GetHostEntry(User.SecureGatewayAddress).AddressList[0], 443);
                var Timer = new Stopwatch();

                // Runs 20 blocking connects, each followed by a disconnect, and times only the
                // connect call.
                for (var i = 0; i < 20; i++)
                {
                    using (var Sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                    {
                        // The stopwatch adds up across iterations, so the total is noted before
                        // each start and subtracted afterward to give this connect's time.
                        var TotalMS = Timer.Elapsed.TotalMilliseconds;
                        Sock.Blocking = true;
                        Timer.Start();
                        Sock.Connect(EP);
                        Timer.Stop();
                        Sock.Disconnect(true);

                        // Example: a total of 120.5 ms before and 131.0 ms after gives 10.5 ms for
                        // this connect.
                        var ThisMS = Timer.Elapsed.TotalMilliseconds - TotalMS;
                        if (ThisMS > Max) Max = ThisMS;
                        if (ThisMS < Min) Min = ThisMS;
                    }
                }

                // The average is the summed connect time divided by 20, and the average, maximum
                // and minimum are rounded to 2 decimals and stored as strings in the current
                // culture.
                Data.NetworkDiagnostics.AvgRoundtripTime = Math.Round(Timer.Elapsed.TotalMilliseconds / 20, 2).ToString();
                Data.NetworkDiagnostics.MaxRoundtripTime = Math.Round(Max, 2).ToString();
                Data.NetworkDiagnostics.MinRoundtripTime = Math.Round(Min, 2).ToString();
            }
            catch { /* do nothing */ }

            // Send the telemetry data
            try
            {
                // Posts to the telemetry path under the version chosen in the constructor.
                var Address = new Uri(_BaseAddress, "/" + APIVersion + "/Telemetry/CWClient");

                var Request = (HttpWebRequest)WebRequest.Create(Address);
                Request.Method = "POST";
                Request.ContentType = "application/json";
                // Adds a custom header named "HTTP" with the value "1.1"; this does not set the
                // protocol version of the request.
                Request.Headers.Add("HTTP", "1.1");
                Request.Headers.Add("AuthorizationKey", _AuthorizationKey);

                // The body is written and the stream closed before the response is asked for,
                // which is the order HttpWebRequest needs for a POST.
                using (var Writer = new StreamWriter(Request.GetRequestStream()))
                {
                    var JSON = JsonConvert.SerializeObject(Data);
                    Writer.Write(JSON);
                }

                // The response body is not read; the reader is only closed.
                var Response = (HttpWebResponse)Request.GetResponse();
                Request.ServicePoint.CloseConnectionGroup(Request.ConnectionGroupName);

                using (var Reader = new StreamReader(Response.GetResponseStream()))
                {
                    Reader.Close();
                }
            }
            catch (Exception Ex)
            {
                try
                {
                    // A failure to write the log is swallowed too, so the send stage never throws.
                    Log.Add(Ex, "Cloud_Workspace_Client.CWAPI.Post_Telemetry()");
                }
                catch { /* do nothing */ }
            }
        }

        // OBJECTS
        public class RemoteAppService
        {
            public string Username { get; set; }
            public string RemoteAppURL { get; set; }
            public Uri RemoteResources { get; set; }
            public string AppServiceName { get; set; }
            public string AppServiceDirectory { get; set; }
            /// <summary>
            /// Holds at most one entry for each TERMSRV target, as checked in Get_RemoteApps.
            /// </summary>
            public List<VDSCred> Credentials { get; set; }
            public List<RemoteApp> RemoteApps { get; set; }
            /// <summary>
            /// Set only by the outer catch of Get_RemoteApps, and together with Error.
            /// </summary>
            public bool Failed { get; set; }
            public string Error { get; set; }
            public bool LinkedToDesktop { get; set; }

            /// <summary>
            /// Creates both lists so that Get_RemoteApps can add to them without null checks.
            /// </summary>
            public RemoteAppService ()
            {
                Credentials = new List<VDSCred>();
                RemoteApps = new List<RemoteApp>();
            }
        }

        /// <summary>
        /// Get_RemoteApps fills only Id, Title, PngURI and RdpURI.
        /// </summary>
        public class RemoteApp
        {
            public string Id { get; set; }
            /// <summary>
            /// Used as the file name base for the .ico and .rdp files and as the substring that
            /// spares files from the purge.
            /// </summary>
            public string Title { get; set; }
            public string PngURI { get; set; }
            public string RdpURI { get; set; }
            public string AlternateAddress { get; set; }
            public string GatewayAddress { get; set; }
            public string WorkspaceId { get; set; }
            public string SignScope { get; set; }
            public string Signature { get; set; }
        }

        public class RemoteAppCacheFile
        {
        }

        public class RemoteAppCache
        {
        }

        /// <summary>
        /// The times are DateTime.Now strings in the current culture.
        /// </summary>
        public class WakeOnDemandResults
        {
            /// <summary>
            /// EndTime stays unset when the first response was not 200.
            /// </summary>
            public string StartTime { get; set; }
            public string EndTime { get; set; }
            public bool Successful { get; set; }
            public string StatusDescription { get; set; }
            public Exception Exception { get; set; }
        }

        /// <summary>
        /// Filled from the broker's JSON by Get_UserConnectionDetails; Username and Password are
        /// set from the caller's input afterward.
        /// </summary>
        public class UserConnectionDetails
        {
            public string Username { get; set; }
            /// <summary>
            /// A SecureString built on the client; the broker response is not where it comes from.
            /// </summary>
            public SecureString Password { get; set; }
            public bool UserAccountLocked { get; set; }
            public bool UserPasswordExpired { get; set; }
            public bool PowerUser { get; set; }
            public bool WorkspaceUser { get; set; }
            public bool InvalidPassword { get; set; }
            /// <summary>
            /// When the server leaves it blank, it is built from the part of the username before
            /// '@' and CompanyCode.
            /// </summary>
            public string samAccountName { get; set; }
            public bool ApplicationServicesAvailable { get; set; }
            public bool RemoteAppEnabled { get; set; }
            public string RemoteAppURL { get; set; }
            public string H5Gateway { get; set; }
            public string Domain { get; set; }
            public string SecureGatewayAddress { get; set; }
            public List<RemoteApplication> RemoteApps { get; set; }
            public List<UserApplicationService> ApplicationServices { get; set; }
            public string ConnectionAddress { get; set; }
            public string[] ServiceBulletins { get; set; }
            public bool LocalDriveAccessDisabled { get; set; }
            public bool ServicesOnline { get; set; }
            public string RDPCertificateThumbprint { get; set; }
            public string RDPCertificatePassword { get; set; }
            public byte[] RDPCertificate { get; set; }
            public bool WakeOnDemand { get; set; }
            public string CompanyCode { get; set; }
            public string DirectoryType { get; set; }
            public bool ClientWVDEnabled { get; set; }
            public string UserEmail { get; set; }
            public string UserPhone { get; set; }
            public bool isScheduledOnline { get; set; }
            /// <summary>
            /// Used by WakeOnDemand as the version segment of its URI.
            /// </summary>
            public string deploymentVersion { get; set; }
            /// <summary>
            /// Computed on each read: true when a non-blank email or phone is present. It has no
            /// setter, so deserialization and Copy never assign it.
            /// </summary>
            public bool SSPRAvailable { get => (!string.IsNullOrWhiteSpace(UserEmail) || !string.IsNullOrWhiteSpace(UserPhone)); }
            public bool APIisRunning { get; set; }
            public string APIErrorEx { get; set; }
            public string APIErrorMsg { get; set; }
            public string APIErrorInfo { get; set; }
            /// <summary>
            /// Client-side codes: 1 is an unknown username, 404 means no HTTP response, and 569
            /// covers other failures.
            /// </summary>
            public int APIErrorNumber { get; set; }
            public bool UsingCachedInfo { get; set; }
            public string Timestamp { get; set; }
            /// <summary>
            /// Makes a shallow copy. Reference members such as Password, the lists,
            /// ServiceBulletins and RDPCertificate are shared, so assigning a new value on the copy
            /// leaves the original unchanged, while changing a shared list or array changes both.
            /// </summary>
            public UserConnectionDetails Copy()
            {
                var Data = new UserConnectionDetails();

                Data.Username = Username;
                Data.Password = Password;
                Data.UserAccountLocked = UserAccountLocked;
                Data.UserPasswordExpired = UserPasswordExpired;
                Data.PowerUser = PowerUser;
                Data.WorkspaceUser = WorkspaceUser;
                Data.InvalidPassword = InvalidPassword;
                Data.samAccountName = samAccountName;
                Data.ApplicationServicesAvailable = ApplicationServicesAvailable;
                Data.RemoteAppEnabled = RemoteAppEnabled;
                Data.RemoteAppURL = RemoteAppURL;
                Data.H5Gateway = H5Gateway;
                Data.Domain = Domain;
                Data.SecureGatewayAddress = SecureGatewayAddress;
                Data.RemoteApps = RemoteApps;
                Data.ApplicationServices = ApplicationServices;
                Data.ConnectionAddress = ConnectionAddress;
                Data.ServiceBulletins = ServiceBulletins;
                Data.LocalDriveAccessDisabled = LocalDriveAccessDisabled;
                Data.ServicesOnline = ServicesOnline;
                Data.RDPCertificateThumbprint = RDPCertificateThumbprint;
                Data.RDPCertificatePassword = RDPCertificatePassword;
                Data.RDPCertificate = RDPCertificate;
                Data.WakeOnDemand = WakeOnDemand;
                Data.CompanyCode = CompanyCode;
                Data.DirectoryType = DirectoryType;
                Data.ClientWVDEnabled = ClientWVDEnabled;
                Data.UserEmail = UserEmail;
                Data.UserPhone = UserPhone;
                Data.isScheduledOnline = isScheduledOnline;
                Data.deploymentVersion = deploymentVersion;
                Data.APIisRunning = APIisRunning;
                Data.APIErrorEx = APIErrorEx;
                Data.APIErrorMsg = APIErrorMsg;
                Data.APIErrorInfo = APIErrorInfo;
                Data.APIErrorNumber = APIErrorNumber;
                Data.UsingCachedInfo = UsingCachedInfo;
                Data.Timestamp = Timestamp;

                return Data;
            }
        }

        public class RemoteApplication
        {
            public string Program { get; set; }
            public string Name { get; set; }
            public string ConnectionAddress { get; set; }
            public string Icon { get; set; }
        }

        public class UserApplicationService
        {
            public string RemoteAppURL { get; set; }
            public string Name { get; set; }
            public List<RemoteApplication> RemoteApplications { get; set; }
        }

        /// <summary>
        /// Serialized as the telemetry POST body. Post_Telemetry overwrites CPUName and
        /// CPUManufacturer and adds the address and diagnostics.
        /// </summary>
        public class CWTelemetryData
        {
            public string Username { get; set; }
            public string IPAddress { get; set; }
            public List<CWClientTelemetryApplication> CWClientTelemetryApplications { get; set; }
            public string OperatingSystemArchitecture { get; set; }
            public string OperatingSystem { get; set; }
            public string OperatingSystemVersion { get; set; }
            public string OperatingSystemBuild { get; set; }
            public int TotalRAM { get; set; }
            public int CPUClockSpeed { get; set; }
            public string CPUManufacturer { get; set; }
            public int CPUCoreCount { get; set; }
            public string CPUName { get; set; }
            public string Timezone { get; set; }
            public string CWClientVersion { get; set; }
            public int CWClientOperatingTime { get; set; }
            public string Country { get; set; }
            public string Region { get; set; }
            public string City { get; set; }
            public string PostalCode { get; set; }
            public double Latitude { get; set; }
            public double Longitude { get; set; }
            public NetworkDiagnostics NetworkDiagnostics { get; set; }

            /// <summary>
            /// Fills the operating-system and client-version fields at construction time; the other
            /// numeric hardware fields stay 0.
            /// </summary>
            public CWTelemetryData()
            {
                CWClientTelemetryApplications = new List<CWClientTelemetryApplication>();
                OperatingSystemArchitecture = SharedLibrary.Is64Bit ? "64-bit" : "32-bit";
                OperatingSystem = SharedLibrary.VersionString;
                OperatingSystemVersion = SharedLibrary.OSVersion.ToString();
                OperatingSystemBuild = SharedLibrary.OSVersion.Build.ToString();
                TotalRAM = 0;
                CPUClockSpeed = 0;
                CPUManufacturer = "";
                CPUCoreCount = 0;
                CPUName = "";
                CWClientVersion = Library.AssemblyVersion.ToString();
            }
        }

        public class CWClientTelemetryApplication
        {
            public string Name { get; set; }
            public string Version { get; set; }
            public string Vendor { get; set; }
        }

        /// <summary>
        /// Round-trip times are strings with 2 decimals, in milliseconds, measured as TCP connect
        /// times.
        /// </summary>
        public class NetworkDiagnostics
        {
            public string RDGatewayAddress { get; set; }
            public string AvgRoundtripTime { get; set; }
            public string MaxRoundtripTime { get; set; }
            public string MinRoundtripTime { get; set; }

            public List<TraceRouteData> TraceRoute { get; set; }
        }

        public class TraceRouteData
        {
            public int TTL { get; set; }
            public string Address { get; set; }
            public string RoundtripTime { get; set; }
        }

        /// <summary>
        /// Asks the broker to send a password-reset code by email, SMS or both. Success returns the
        /// response body with Code 200. Failures return the client codes 201, 203 and 204 for known
        /// server messages, 404 for network failures, 2967 for other server messages, 569 if
        /// handling the error fails, and 983 for non-web exceptions.
        /// </summary>
        public async Task<APIResults<string>> RequestResetCodeAsync(string username, bool sendEmail, bool sendSMS)
        {
            var results = new APIResults<string>();

            try
            {
                // The username is a URL-encoded path segment, and the booleans are written as
                // "True" or "False". Example: "jane@company", true, false gives
                // /SendForgottenPasswordCode/jane%40company?SendAsEmail=True&SendAsSMS=False.
                var address = new Uri(_BaseAddress, "/" + APIVersion + 
                                                    "/ServiceBroker/SendForgottenPasswordCode/" + 
                                                    HttpUtility.UrlEncode(username) +
                                                    $"?SendAsEmail={sendEmail}" +
                                                    $"&SendAsSMS={sendSMS}");

                var request = (HttpWebRequest)WebRequest.Create(address);
                request.Method = "POST";
                // The POST has no body, so its length is set to 0.
                request.ContentLength = 0;
                request.ContentType = "application/json";
                request.Headers.Add("AuthorizationKey", _AuthorizationKey);
                request.Timeout = 30000;

                // An HTTP error status throws WebException here, so the lines up to the return run
                // only on success.
                var response = await request.GetResponseAsync();
                request.ServicePoint.CloseConnectionGroup(request.ConnectionGroupName);

                using (var s = response.GetResponseStream())
                using (var r = new StreamReader(s))
                    results.Content = r.ReadToEnd();

                results.Successfull = true;
                results.Code = 200;
                return results;
            }
            catch (WebException webEx)
            {
                try
                {
                    // These two checks match the text of the exception message and report a DNS or
                    // connection failure as 404 without reading a response.
                    if (webEx.Message.Contains("The remote name could not be resolved"))
                    {
                        results.Code = 404;
                        results.ErrorMessage = $"Failed to resolve the API address (404).";
                        results.ErrorDetails = "Please check your network connection and try again.";
                        return results;
                    }
                    else if (webEx.Message.Contains("The underlying connection was closed"))
                    {
                        results.Code = 404;
                        results.ErrorMessage = $"Failed to reach the API address (404).";
                        results.ErrorDetails = "Please check your network connection and try again.";
                        return results;
                    }

                    var message = string.Empty;

                    // If the exception has no response, the using accepts null but the next line
                    // throws NullReferenceException, which the inner catch reports as 569.
                    using (var webResponse = webEx.Response)
                    using (var s = webResponse.GetResponseStream())
                    using (var r = new StreamReader(s))
                        message = r.ReadToEnd();

                    // A JSON body with a Message property is reduced to that text, while any other
                    // body is used as it is. Example: {"Message":"Username not found."} becomes
                    // "Username not found.".
                    if (message.Contains("Message"))
                        message = JsonConvert.DeserializeObject<dynamic>(message)["Message"].ToString();

                    // The full lowercased message must match one case exactly, including its
                    // closing period.
                    switch (message.ToLower())
                    {
                        case "username not found.":
                            results.Code = 201;
                            results.ErrorMessage = "Username not found.";
                            results.ErrorDetails = "";
                            break;
                        case "there is no phone number configured for this user account.":
                            results.Code = 203;
                            results.ErrorMessage = $"{message}";
                            break;
                        case "there is no email address configured for this user account.":
                            results.Code = 204;
                            results.ErrorMessage = $"{message}";
                            break;
                        default:
                            // Only this case and the catches below store the exception.
                            results.Code = 2967;
                            results.Exception = webEx;
                            results.ErrorMessage = "An unknown error has occurred (2967), please try again.";
                            results.ErrorDetails = "If you continue to receive this error please contact support.";
                            break;
                    }

                    return results;
                }
                catch (Exception webExEx)
                {
                    // Reached when reading or parsing the error body fails, for example when there
                    // is no response or the JSON has no Message.
                    results.Code = 569;
                    results.Exception = webExEx;
                    results.ErrorMessage = "An unknown error has occurred (569), please try again.";
                    results.ErrorDetails = "If you continue to receive this error please contact support.";
                    return results;
                }
            }
            catch (Exception ex)
            {
                // Covers exceptions other than WebException, such as a failure while building the
                // URI or reading a successful response.
                results.Code = 983;
                results.Exception = ex;
                results.ErrorMessage = "An unknown error has occurred (983), please try again.";
                results.ErrorDetails = "If you continue to receive this error please contact support.";
                return results;
            }
        }

        /// <summary>
        /// Sends the reset code and a new password as a JSON body in a PUT. The error mapping
        /// follows RequestResetCodeAsync, except that the server message is matched only up to its
        /// first period and adds codes 202 to 204 for code and password errors.
        /// </summary>
        public async Task<APIResults<string>> ResetPasswordByCodeAsync(string username, string code, SecureString newPassword)
        {
            var results = new APIResults<string>();

            try
            {
                var address = new Uri(_BaseAddress, "/" + APIVersion + "/ServiceBroker/ResetForgottenPasswordByCode");

                var request = (HttpWebRequest)WebRequest.Create(address);
                request.Method = "PUT";
                request.ContentType = "application/json";
                request.Headers.Add("AuthorizationKey", _AuthorizationKey);
                request.Timeout = 30000;

                // The new password is turned into a plain string only to put it in the JSON body.
                var body = JsonConvert.SerializeObject(new { userName = username, code = code, newPassword = Crypt.ToInsecureString(newPassword) });
                // The content length counts UTF-8 bytes, and StreamWriter writes UTF-8 by default
                // with no byte-order mark, so the count matches what is sent.
                request.ContentLength = System.Text.Encoding.UTF8.GetBytes(body).Length;
                using (var w = new StreamWriter(request.GetRequestStream()))
                    w.Write(body);

                // An HTTP error status throws WebException here; on success the body becomes
                // Content.
                var response = await request.GetResponseAsync();
                request.ServicePoint.CloseConnectionGroup(request.ConnectionGroupName);

                using (var s = response.GetResponseStream())
                using (var r = new StreamReader(s))
                    results.Content = r.ReadToEnd();

                // On success, Code is not set here and the method returns through the final
                // statement.
                results.Successfull = true;
            }
            catch (WebException webEx)
            {
                try
                {
                    // Network failures are matched on the exception message text and reported as
                    // 404, as in RequestResetCodeAsync.
                    if (webEx.Message.Contains("The remote name could not be resolved"))
                    {
                        results.Code = 404;
                        results.ErrorMessage = $"Failed to resolve the API address (404).";
                        results.ErrorDetails = "Please check your network connection and try again.";
                        return results;
                    }
                    else if (webEx.Message.Contains("The underlying connection was closed"))
                    {
                        results.Code = 404;
                        results.ErrorMessage = $"Failed to reach the API address (404).";
                        results.ErrorDetails = "Please check your network connection and try again.";
                        return results;
                    }

                    var message = string.Empty;

                    // With no response object, the next line throws, and the inner catch reports
                    // 569.
                    using (var webResponse = webEx.Response)
                    using (var s = webResponse.GetResponseStream())
                    using (var r = new StreamReader(s))
                        message = r.ReadToEnd();

                    if (message.Contains("Message")) 
                        message = JsonConvert.DeserializeObject<dynamic>(message)["Message"].ToString();

                    // Matches only the text before the first period. Example: "The specified
                    // password reset code is not valid. Try again." becomes "the specified
                    // password reset code is not valid", which gives 202.
                    switch (message.ToLower().Split('.')[0])
                    {
                        case "username not found":
                            results.Code = 201;
                            results.ErrorMessage = "Username not found.";
                            results.ErrorDetails = "";
                            break;
                        case "the specified password reset code is not valid":
                            results.Code = 202;
                            results.ErrorMessage = "Invalid password reset code.";
                            results.ErrorDetails = "Please verify you have entered the code correctly.";
                            break;
                        case "there was an error changing the password":
                            results.Code = 203;
                            results.ErrorMessage = "Password is not complex enough.";
                            results.ErrorDetails = "Please enter a more complex password.";
                            break;
                        case "the password does not meet the password policy requirements":
                            results.Code = 204;
                            results.ErrorMessage = "Password does not meet policy requirements.";
                            results.ErrorDetails = "Check the password length, complexity, and history requirements.";
                            break;
                        // Messages that are not recognized are written to the log in their raw
                        // form.
                        default:
                            results.Code = 2967;
                            results.ErrorMessage = "An unknown error has occurred (569), please try again.";
                            results.ErrorDetails = "If you continue to receive this error please contact support.";
                            Log.Add("SSPR: \"An unknown error has occurred (569), please try again.\"");
                            Log.Add("SSPR: \"" + message + "\"");
                            break;
                    }

                    return results;
                }
                catch (Exception webExEx)
                {
                    // Reached when the error body cannot be read or parsed.
                    results.Code = 569;
                    results.Exception = webExEx;
                    results.ErrorMessage = "An unknown error has occurred (569), please try again.";
                    results.ErrorDetails = "If you continue to receive this error please contact support.";
                    return results;
                }
            }
            catch (Exception ex)
            {
                // Non-web exceptions, including one from converting the SecureString, are reported
                // as 983.
                results.Code = 983;
                results.Exception = ex;
                results.ErrorMessage = "An unknown error has occurred (983), please try again.";
                results.ErrorDetails = "If you continue to receive this error please contact support.";
                return results;
            }
            // Reached only after the try block completes, meaning the PUT succeeded.
            return results;
        }
    }
}
