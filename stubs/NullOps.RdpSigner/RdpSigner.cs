// Stand-in for the NullOps.RdpSigner library: signs an .rdp file with a certificate. The
// settings that a signature covers are named in a signscope line; the signature line holds a
// detached PKCS #7 signature over those lines and the signscope line (UTF-16LE, NUL-ended),
// behind a 12-byte header (version 0x00010001, type 1, length of the signature).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace NullOps.RdpSigner
{
    public static class RdpSigner
    {
        static readonly string[] SignableSettings =
        {
            "Full Address", "Alternate Full Address", "PCB", "Use Redirection Server Name", "Server Port",
            "Negotiate Security Layer", "EnableCredSspSupport", "DisableConnectionSharing", "AutoReconnection Enabled",
            "GatewayHostname", "GatewayUsageMethod", "GatewayProfileUsageMethod", "GatewayCredentialsSource",
            "Support URL", "PromptCredentialOnce", "Require pre-authentication", "Pre-authentication server address",
            "Alternate Shell", "Shell Working Directory", "RemoteApplicationProgram", "RemoteApplicationExpandWorkingdir",
            "RemoteApplicationMode", "RemoteApplicationGuid", "RemoteApplicationName", "RemoteApplicationIcon",
            "RemoteApplicationFile", "RemoteApplicationFileExtensions", "RemoteApplicationCmdLine",
            "RemoteApplicationExpandCmdLine", "Prompt For Credentials", "Authentication Level", "AudioMode",
            "RedirectDrives", "RedirectPrinters", "RedirectCOMPorts", "RedirectSmartCards", "RedirectPOSDevices",
            "RedirectClipboard", "DevicesToRedirect", "DrivesToRedirect", "LoadBalanceInfo", "RedirectDirectX",
            "RDGIsKDCProxy", "KDCProxyName", "EventLogUploadAddress"
        };

        public static void SignFile(string path, X509Certificate2 certificate)
        {
            var lines = File.ReadAllLines(path)
                .Where(l => !l.StartsWith("signscope:", StringComparison.OrdinalIgnoreCase) && !l.StartsWith("signature:", StringComparison.OrdinalIgnoreCase))
                .ToList();

            var scope = new List<string>();
            var signed = new StringBuilder();
            foreach (var name in SignableSettings)
            {
                var line = lines.FirstOrDefault(l => l.Split(':')[0].Equals(name, StringComparison.OrdinalIgnoreCase));
                if (line == null)
                    continue;
                scope.Add(name);
                signed.Append(line).Append("\r\n");
            }
            var scopeLine = "signscope:s:" + string.Join(",", scope);
            signed.Append(scopeLine).Append("\r\n\0");

            var cms = new SignedCms(new ContentInfo(Encoding.Unicode.GetBytes(signed.ToString())), true);
            cms.ComputeSignature(new CmsSigner(certificate));
            var blob = cms.Encode();

            var message = new byte[12 + blob.Length];
            BitConverter.GetBytes(0x00010001).CopyTo(message, 0);
            BitConverter.GetBytes(1).CopyTo(message, 4);
            BitConverter.GetBytes(blob.Length).CopyTo(message, 8);
            blob.CopyTo(message, 12);

            lines.Add(scopeLine);
            lines.Add("signature:s:" + Convert.ToBase64String(message));
            File.WriteAllLines(path, lines);
        }
    }
}
