/*
 * Reads and writes the user's RDP connection file, which holds name:type:value lines.
 * RDPSettingsList holds one RDPSetting per known key with a default value, plus a list of
 * unrecognised lines captured from disk; GetList flattens them into write order. The RDPFile
 * constructor starts from those defaults and overlays what the existing file at
 * SharedLibrary.RDPFilePath contains, so unknown keys survive a round trip. SaveRDPFile applies
 * preferences and connection details, writes each entry GetList returns as its name followed by
 * the trimmed value, and signs the file when certificate data is supplied.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using static Cloud_Workspace_Client.Library;
using NullOps.RdpSigner;

namespace Cloud_Workspace_Client
{
    public class RDPFile
    {
        /// <summary>
        /// The constructor fills this from disk, and SaveRDPFile modifies it and writes it out.
        /// </summary>
        public RDPSettingsList RDPSettings;

        public RDPFile()
        {
            RDPSettings = new RDPSettingsList();
            // CreateDirectory does nothing when the folder already exists. It runs before any read
            // so that SaveRDPFile can later write into the folder.
            Directory.CreateDirectory(SharedLibrary.LocalRepository);
            if (File.Exists(SharedLibrary.RDPFilePath))
            {
                string line;
                using (StreamReader file = new StreamReader(SharedLibrary.RDPFilePath))
                {
                    // Each line is parsed on its own. A line with fewer than three colon-separated
                    // parts throws on index [2] and is skipped by the outer catch, so one bad line
                    // does not stop the read.
                    while ((line = file.ReadLine()) != null)
                    {
                        try
                        {
                            // The key is matched case-insensitively on the text before the first
                            // colon. The type letter in the file is ignored for known keys, which
                            // keep their default name: "Screen Mode:s:1" sets screenmode to "1"
                            // and is written back as "screen mode:i:1".
                            switch (line.Split(':')[0].ToLower())
                            {
                                // An unlimited split keeps only the third segment, so any colon
                                // inside the value cuts it short: "winposstr:s:a:b" yields "a".
                                case "administrative session": RDPSettings.administrativesession.value = line.Split(':')[2]; break;
                                case "allow desktop composition": RDPSettings.allowdesktopcomposition.value = line.Split(':')[2]; break;
                                case "allow font smoothing": RDPSettings.allowfontsmoothing.value = line.Split(':')[2]; break;
                                // Limiting the split to three parts keeps colons inside the value:
                                // "alternate shell:s:C:\app.exe" yields "C:\app.exe".
                                case "alternate shell": RDPSettings.alternateshell.value = line.Split(new[] { ':' }, 3)[2]; break;
                                case "audiocapturemode": RDPSettings.audiocapturemode.value = line.Split(':')[2]; break;
                                case "audiomode": RDPSettings.audiomode.value = line.Split(':')[2]; break;
                                case "authentication level": RDPSettings.authenticationlevel.value = line.Split(':')[2]; break;
                                case "autoreconnection enabled": RDPSettings.autoreconnectionenabled.value = line.Split(':')[2]; break;
                                case "bandwidthautodetect": RDPSettings.bandwidthautodetect.value = line.Split(':')[2]; break;
                                case "bbarpinned": RDPSettings.bbarpinned.value = line.Split(':')[2]; break;
                                case "bitmapcachepersistenable": RDPSettings.bitmapcachepersistenable.value = line.Split(':')[2]; break;
                                case "compression": RDPSettings.compression.value = line.Split(':')[2]; break;
                                case "connect to console": RDPSettings.connecttoconsole.value = line.Split(':')[2]; break;
                                case "desktopheight": RDPSettings.desktopheight.value = line.Split(':')[2]; break;
                                case "desktopwidth": RDPSettings.desktopwidth.value = line.Split(':')[2]; break;
                                case "devicestoredirect": RDPSettings.devicestoredirect.value = line.Split(':')[2]; break;
                                case "disable cursor setting": RDPSettings.disablecursorsetting.value = line.Split(':')[2]; break;
                                case "disable full window drag": RDPSettings.disablefullwindowdrag.value = line.Split(':')[2]; break;
                                case "disable menu anims": RDPSettings.disablemenuanims.value = line.Split(':')[2]; break;
                                case "disable themes": RDPSettings.disablethemes.value = line.Split(':')[2]; break;
                                case "disable wallpaper": RDPSettings.disablewallpaper.value = line.Split(':')[2]; break;
                                case "displayconnectionbar": RDPSettings.displayconnectionbar.value = line.Split(':')[2]; break;
                                case "domain": RDPSettings.domain.value = line.Split(':')[2]; break;
                                case "drivestoredirect": RDPSettings.drivestoredirect.value = line.Split(new[] { ':' }, 3)[2]; break;
                                // With the limited split, "full address:s:host:3389" keeps the
                                // port, yielding "host:3389".
                                case "full address": RDPSettings.fulladdress.value = line.Split(new[] { ':' }, 3)[2]; break;
                                case "gatewaybrokeringtype": RDPSettings.gatewaybrokeringtype.value = line.Split(':')[2]; break;
                                case "gatewaycredentialssource": RDPSettings.gatewaycredentialsource.value = line.Split(':')[2]; break;
                                case "gatewayhostname": RDPSettings.gatewayhostname.value = line.Split(new[] { ':' }, 3)[2]; break;
                                case "gatewayprofileusagemethod": RDPSettings.gatewayprofileusagemethod.value = line.Split(':')[2]; break;
                                case "gatewayusagemethod": RDPSettings.gatewayusagemethod.value = line.Split(':')[2]; break;
                                case "keyboardhook": RDPSettings.keyboardhook.value = line.Split(':')[2]; break;
                                case "loadbalanceinfo": RDPSettings.loadbalanceinfo.value = line.Split(':')[3]; break;
                                case "negotiate security layer": RDPSettings.negotiatesecuritylayer.value = line.Split(':')[2]; break;
                                case "networkautodetect": RDPSettings.networkautodetect.value = line.Split(':')[2]; break;
                                case "prompt for credentials": RDPSettings.promptforcredentials.value = line.Split(':')[2]; break;
                                case "promptcredentialonce": RDPSettings.promptcredentialonce.value = line.Split(':')[2]; break;
                                case "redirectclipboard": RDPSettings.redirectclipboard.value = line.Split(':')[2]; break;
                                case "redirectcomports": RDPSettings.redirectcomports.value = line.Split(':')[2]; break;
                                case "redirectdirectx": RDPSettings.redirectdirectx.value = line.Split(':')[2]; break;
                                case "redirectposdevices": RDPSettings.redirectposdevices.value = line.Split(':')[2]; break;
                                case "redirectprinters": RDPSettings.redirectprinters.value = line.Split(':')[2]; break;
                                case "redirectsmartcards": RDPSettings.redirectsmartcards.value = line.Split(':')[2]; break;
                                case "remoteapplicationmode": RDPSettings.remoteapplicationmode.value = line.Split(':')[2]; break;
                                case "screen mode": RDPSettings.screenmode.value = line.Split(':')[2]; break;
                                case "session bpp": RDPSettings.sessionbpp.value = line.Split(':')[2]; break;
                                case "shell working directory": RDPSettings.shellworkingdirectory.value = line.Split(new[] { ':' }, 3)[2]; break;
                                case "smart sizing": RDPSettings.smartsizing.value = line.Split(':')[2]; break;
                                case "use multimon": RDPSettings.usemultimon.value = line.Split(':')[2]; break;
                                case "use redirection server name": RDPSettings.useredirectionservername.value = line.Split(':')[2]; break;
                                case "username": RDPSettings.username.value = line.Split(':')[2]; break;
                                case "videoplaybackmode": RDPSettings.videoplaybackmode.value = line.Split(':')[2]; break;
                                case "winposstr": RDPSettings.winposstr.value = line.Split(':')[2]; break;

                                default:
                                    try
                                    {
                                        // The name is rebuilt from the first two segments with a
                                        // trailing colon, matching the defaults' form, and the
                                        // value keeps any colons: "foo:s:a:b" becomes name
                                        // "foo:s:" with value "a:b".
                                        RDPSetting CapturedSetting = new RDPSetting(line.Split(':')[0] + ":" + line.Split(':')[1] + ":", line.Split(new[] { ':' }, 3)[2]);
                                        // GetList(false) includes loadbalanceinfo and every line
                                        // captured so far. The match is an exact, case-sensitive
                                        // name comparison, so a repeated unknown key overwrites
                                        // the earlier captured value instead of being added twice.
                                        RDPSetting ExistingSetting = RDPSettings.GetList(false).Where(x => x.name == CapturedSetting.name).FirstOrDefault();
                                        // For the three excluded names no existing entry is found,
                                        // so the else branch dereferences a null ExistingSetting
                                        // and the empty catch below swallows the exception. Those
                                        // lines are therefore dropped on load.
                                        if (ExistingSetting == null && !CapturedSetting.name.Equals("signscope:s:") && !CapturedSetting.name.Equals("signature:s:") && !CapturedSetting.name.Equals("alternate full address:s:"))
                                        {
                                            RDPSettings.capturedSettings.Add(CapturedSetting);
                                        } else
                                        {
                                            ExistingSetting.value = CapturedSetting.value;
                                        }
                                        
                                    }
                                    catch
                                    {

                                    }
                                    break;
                            }
                        }
                        catch
                        {

                        }
                    }
                }

            }
        }

        /// <summary>
        /// Returns true once the file is written and, when certificate data is present, signed.
        /// Otherwise it logs and returns false. The file is written before signing, so a signing
        /// failure leaves the unsigned file on disk.
        /// </summary>
        public bool SaveRDPFile(CWAPI.UserConnectionDetails User, Settings Preferences)
        {
            bool Result;
            try
            {
                if (Preferences.ShowTheBlueConnectionBar) RDPSettings.displayconnectionbar.value = "1"; else RDPSettings.displayconnectionbar.value = "0";
                if (Preferences.UseAllMonitors) RDPSettings.usemultimon.value = "1"; else RDPSettings.usemultimon.value = "0";
                // The mapping is inverted: with ThinPrint enabled, printer redirection is written
                // as "0".
                if (Preferences.UseThinPrint) RDPSettings.redirectprinters.value = "0"; else RDPSettings.redirectprinters.value = "1";
                // An empty drivestoredirect value redirects no drives, while "*" redirects all of
                // them.
                if (User.LocalDriveAccessDisabled) RDPSettings.drivestoredirect.value = ""; else RDPSettings.drivestoredirect.value = "*";
                if (RegistryData.Brand_ClipboardSharingEnabled) RDPSettings.redirectclipboard.value = "1"; else RDPSettings.redirectclipboard.value = "0";

                List<string> ListyRDP = new List<string>();
                RDPSettings.gatewayhostname.value = User.SecureGatewayAddress;
                RDPSettings.fulladdress.value = User.ConnectionAddress;
                RDPSettings.username.value = User.Username;
                // Combined with the name prefix "loadbalanceinfo:s:tsv:", a company code of "ABC"
                // produces a line the constructor reads back through index [3].
                RDPSettings.loadbalanceinfo.value = "//MS Terminal Services Plugin.1." + User.CompanyCode;
                // Power users get no loadbalanceinfo line. Values are trimmed but names are not,
                // so an empty value produces a bare line such as "desktopheight:i:".
                RDPSettings.GetList(User.PowerUser).ForEach(x => ListyRDP.Add(x.name + x.value.Trim()));
                // WriteAllLines replaces the whole file, so any line absent from GetList,
                // including the signature lines dropped on load, is gone afterwards.
                File.WriteAllLines(SharedLibrary.RDPFilePath, ListyRDP.ToArray());

                // Signing happens when either a non-blank password or a non-empty certificate is
                // present; with both empty, the file stays unsigned.
                if(!string.IsNullOrWhiteSpace(User.RDPCertificatePassword) || User.RDPCertificate.Count() != 0)
                {
                    X509Certificate2 Cert = new X509Certificate2(User.RDPCertificate, User.RDPCertificatePassword);
                    // The file is signed at the path it was just written to, using the certificate
                    // built from the user's data.
                    RdpSigner.SignFile(SharedLibrary.RDPFilePath, Cert);
                }
                Result = true;
            }
            catch (Exception ex)
            {
                Log.Add(ex, "Cloud_Workspace_Client.RDPFile.SaveRDPFile() - failed to save RDP file");
                Result = false;
            }
            return Result;
        }



    }
    /// <summary>
    /// Each property's name carries the key, the type letter and a trailing colon, so a line is
    /// written as name plus value. The constructor's values are what a new file gets when no file
    /// exists yet.
    /// </summary>
    public class RDPSettingsList
    {
        public RDPSetting administrativesession { get; set; }
        public RDPSetting allowdesktopcomposition { get; set; }
        public RDPSetting allowfontsmoothing { get; set; }
        public RDPSetting alternateshell { get; set; }
        public RDPSetting audiocapturemode { get; set; }
        public RDPSetting audiomode { get; set; }
        public RDPSetting authenticationlevel { get; set; }
        public RDPSetting autoreconnectionenabled { get; set; }
        public RDPSetting bandwidthautodetect { get; set; }
        public RDPSetting bbarpinned { get; set; }
        public RDPSetting bitmapcachepersistenable { get; set; }
        public RDPSetting compression { get; set; }
        public RDPSetting connecttoconsole { get; set; }
        public RDPSetting desktopheight { get; set; }
        public RDPSetting desktopwidth { get; set; }
        public RDPSetting devicestoredirect { get; set; }
        public RDPSetting disablecursorsetting { get; set; }
        public RDPSetting disablefullwindowdrag { get; set; }
        public RDPSetting disablemenuanims { get; set; }
        public RDPSetting disablethemes { get; set; }
        public RDPSetting disablewallpaper { get; set; }
        public RDPSetting displayconnectionbar { get; set; }
        public RDPSetting domain { get; set; }
        public RDPSetting drivestoredirect { get; set; }
        public RDPSetting fulladdress { get; set; }
        public RDPSetting gatewaybrokeringtype { get; set; }
        public RDPSetting gatewaycredentialsource { get; set; }
        public RDPSetting gatewayhostname { get; set; }
        public RDPSetting gatewayprofileusagemethod { get; set; }
        public RDPSetting gatewayusagemethod { get; set; }
        public RDPSetting keyboardhook { get; set; }
        public RDPSetting loadbalanceinfo { get; set; }
        public RDPSetting negotiatesecuritylayer { get; set; }
        public RDPSetting networkautodetect { get; set; }
        public RDPSetting promptforcredentials { get; set; }
        public RDPSetting promptcredentialonce { get; set; }
        public RDPSetting redirectclipboard { get; set; }
        public RDPSetting redirectcomports { get; set; }
        public RDPSetting redirectdirectx { get; set; }
        public RDPSetting redirectposdevices { get; set; }
        public RDPSetting redirectprinters { get; set; }
        public RDPSetting redirectsmartcards { get; set; }
        public RDPSetting remoteapplicationmode { get; set; }
        public RDPSetting screenmode { get; set; }
        public RDPSetting sessionbpp { get; set; }
        public RDPSetting shellworkingdirectory { get; set; }
        public RDPSetting smartsizing { get; set; }
        public RDPSetting useredirectionservername { get; set; }
        public RDPSetting usemultimon { get; set; }
        public RDPSetting username { get; set; }
        public RDPSetting videoplaybackmode { get; set; }
        public RDPSetting winposstr { get; set; }

        /// <summary>
        /// Unrecognised lines from the loaded file, kept in read order; GetList appends them after
        /// the known keys.
        /// </summary>
        public List<RDPSetting> capturedSettings { get; set; }

        public RDPSettingsList()
        {
            administrativesession = new RDPSetting("administrative session:i:", "0");
            allowdesktopcomposition = new RDPSetting("allow desktop composition:i:", "1");
            allowfontsmoothing = new RDPSetting("allow font smoothing:i:", "0");
            alternateshell = new RDPSetting("alternate shell:s:", "");
            audiocapturemode = new RDPSetting("audiocapturemode:i:", "0");
            audiomode = new RDPSetting("audiomode:i:", "0");
            authenticationlevel = new RDPSetting("authentication level:i:", "0");
            autoreconnectionenabled = new RDPSetting("autoreconnection enabled:i:", "1");
            bandwidthautodetect = new RDPSetting("bandwidthautodetect:i:", "1");
            bbarpinned = new RDPSetting("bbarpinned:i:", "0");
            bitmapcachepersistenable = new RDPSetting("bitmapcachepersistenable:i:", "1");
            compression = new RDPSetting("compression:i:", "1");
            connecttoconsole = new RDPSetting("connect to console:i:", "0");
            desktopheight = new RDPSetting("desktopheight:i:", "");
            desktopwidth = new RDPSetting("desktopwidth:i:", "");
            devicestoredirect = new RDPSetting("devicestoredirect:s:", "*");
            disablecursorsetting = new RDPSetting("disable cursor setting:i:", "0");
            disablefullwindowdrag = new RDPSetting("disable full window drag:i:", "0");
            disablemenuanims = new RDPSetting("disable menu anims:i:", "0");
            disablethemes = new RDPSetting("disable themes:i:", "0");
            disablewallpaper = new RDPSetting("disable wallpaper:i:", "0");
            displayconnectionbar = new RDPSetting("displayconnectionbar:i:", "1");
            domain = new RDPSetting("domain:s:", "");
            drivestoredirect = new RDPSetting("drivestoredirect:s:", "*");
            fulladdress = new RDPSetting("full address:s:", "");
            gatewaybrokeringtype = new RDPSetting("gatewaybrokeringtype:i:", "0");
            // The key is spelled with a double s here and in the constructor's switch case. These
            // two must stay identical, or a loaded value stops matching and is written twice.
            gatewaycredentialsource = new RDPSetting("gatewaycredentialssource:i:", "4");
            gatewayhostname = new RDPSetting("gatewayhostname:s:", "");
            gatewayprofileusagemethod = new RDPSetting("gatewayprofileusagemethod:i:", "1");
            gatewayusagemethod = new RDPSetting("gatewayusagemethod:i:", "1");
            keyboardhook = new RDPSetting("keyboardhook:i:", "2");
            // The "tsv:" inside the name is why RDPFile reads this value from the fourth
            // colon-separated segment rather than the third.
            loadbalanceinfo = new RDPSetting("loadbalanceinfo:s:tsv:", "");
            negotiatesecuritylayer = new RDPSetting("negotiate security layer:i:", "1");
            networkautodetect = new RDPSetting("networkautodetect:i:", "1");
            promptforcredentials = new RDPSetting("prompt for credentials:i:", "0");
            promptcredentialonce = new RDPSetting("promptcredentialonce:i:", "1");
            redirectclipboard = new RDPSetting("redirectclipboard:i:", "1");
            redirectcomports = new RDPSetting("redirectcomports:i:", "1");
            redirectdirectx = new RDPSetting("redirectdirectx:i:", "1");
            redirectposdevices = new RDPSetting("redirectposdevices:i:", "1");
            redirectprinters = new RDPSetting("redirectprinters:i:", "0"); 
            redirectsmartcards = new RDPSetting("redirectsmartcards:i:", "1");
            remoteapplicationmode = new RDPSetting("remoteapplicationmode:i:", "0");
            screenmode = new RDPSetting("screen mode:i:", "2");
            sessionbpp = new RDPSetting("session bpp:i:", "32");
            shellworkingdirectory = new RDPSetting("shell working directory:s:", "");
            // An empty default writes a bare "smart sizing:i:" line.
            smartsizing = new RDPSetting("smart sizing:i:", "");
            usemultimon = new RDPSetting("use multimon:i:", "1");
            useredirectionservername = new RDPSetting("use redirection server name:i:", "1");
            username = new RDPSetting("username:s:", "");
            videoplaybackmode = new RDPSetting("videoplaybackmode:i:", "1");
            winposstr = new RDPSetting("winposstr:s:", "");
            capturedSettings = new List<RDPSetting>();
        }

        /// <summary>
        /// Builds a new list on each call. The order of the Add calls is the order of lines in the
        /// saved file. Passing PowerUser as true omits loadbalanceinfo.
        /// </summary>
        public List<RDPSetting> GetList(bool PowerUser)
        {
            List<RDPSetting> L = new List<RDPSetting>();
            L.Add(administrativesession);
            L.Add(allowdesktopcomposition);
            L.Add(allowfontsmoothing);
            L.Add(alternateshell);
            L.Add(audiocapturemode);
            L.Add(audiomode);
            L.Add(authenticationlevel);
            L.Add(autoreconnectionenabled);
            L.Add(bandwidthautodetect);
            L.Add(bbarpinned);
            L.Add(bitmapcachepersistenable);
            L.Add(compression);
            L.Add(desktopheight);
            L.Add(desktopwidth);
            L.Add(devicestoredirect);
            L.Add(disablecursorsetting);
            L.Add(disablefullwindowdrag);
            L.Add(disablemenuanims);
            L.Add(disablethemes);
            L.Add(disablewallpaper);
            L.Add(displayconnectionbar);
            L.Add(domain);
            L.Add(drivestoredirect);
            L.Add(fulladdress);
            L.Add(gatewaybrokeringtype);
            L.Add(gatewaycredentialsource);
            L.Add(gatewayhostname);
            L.Add(gatewayprofileusagemethod);
            L.Add(gatewayusagemethod);
            L.Add(keyboardhook);
            if (!PowerUser) L.Add(loadbalanceinfo);
            L.Add(negotiatesecuritylayer);
            L.Add(networkautodetect);
            L.Add(promptforcredentials);
            L.Add(promptcredentialonce);
            L.Add(redirectclipboard);
            L.Add(redirectcomports);
            L.Add(redirectdirectx);
            L.Add(redirectposdevices);
            L.Add(redirectprinters);
            L.Add(redirectsmartcards);
            L.Add(remoteapplicationmode);
            L.Add(screenmode);
            L.Add(sessionbpp);
            L.Add(shellworkingdirectory);
            L.Add(smartsizing);
            L.Add(usemultimon);
            L.Add(useredirectionservername);
            L.Add(username);
            L.Add(videoplaybackmode);
            L.Add(winposstr);

            // Captured unknown settings always come last, in the order they were read.
            capturedSettings.ForEach(x => L.Add(x));

            return L;
        }
    }
}
