#!/usr/bin/env python3
"""Stand-in for the broker API (a sign-in service that also starts machines), which is not
rebuilt: a small HTTPS server on this machine that answers the client's requests from
users.json, re-read on every request so a tester's edits take effect at once. What the client
changes (started services, reset passwords) is kept in memory; what the real service would
send or keep (reset codes, telemetry) is written to files in stubs/run.
Usage: broker.py <run folder>   (stubs/setup.sh starts it)"""
import base64, io, json, os, random, ssl, string, struct, sys, threading, time, zipfile
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse, parse_qs, unquote, unquote_plus

HERE = os.path.dirname(os.path.abspath(__file__))
RUN = os.path.abspath(sys.argv[1])
OWN_FIELDS = {"Password", "BrokerFails", "WakeSeconds", "PasswordMinLength", "Apps"}
state = {"passwords": {}, "woken": {}, "unlocked": set(), "codes": {}, "cookies": set()}
TSWF = "http://schemas.microsoft.com/ts/2007/05/tswf"
lock = threading.Lock()


def data():
    with open(os.path.join(HERE, "users.json")) as f:
        return json.load(f)


def users():
    return {k.lower(): v for k, v in data()["users"].items()}


def blank_icon(size=16):
    """A transparent 32-bit .ico: the placeholder for every app's icon."""
    dib = struct.pack("<IiiHHIIiiII", 40, size, size * 2, 1, 32, 0, 0, 0, 0, 0, 0)
    dib += b"\0" * (size * size * 4) + b"\0" * (((size + 31) // 32) * 4 * size)
    return struct.pack("<HHH", 0, 1, 1) + struct.pack("<BBBBHHII", size, size, 0, 0, 1, 32, len(dib), 22) + dib


def feed(service):
    resources = "".join(
        f'<Resource ID="{a["ID"]}" Alias="{a["ID"]}" Title="{a["Title"]}" Type="RemoteApp">'
        f'<Icons><IconRaw FileType="Ico" FileURL="/RDWeb/Pages/rdp/{a["ID"]}.ico" /></Icons>'
        f'<HostingTerminalServers><HostingTerminalServer>'
        f'<ResourceFile FileExtension=".rdp" URL="/RDWeb/Pages/rdp/{a["ID"]}.rdp" />'
        f'</HostingTerminalServer></HostingTerminalServers></Resource>'
        for a in service["Apps"])
    return (f'<?xml version="1.0" encoding="utf-8"?><ResourceCollection SchemaVersion="2.1" xmlns="{TSWF}">'
            f'<Publisher Name="{service["Publisher"]}"><Resources>{resources}</Resources></Publisher></ResourceCollection>')


def rdp_file(service, app):
    return "\r\n".join([
        "full address:s:" + service["FullAddress"],
        "alternate full address:s:" + service["FullAddress"],
        "gatewayhostname:s:" + service["Gateway"],
        "workspace id:s:" + service["WorkspaceId"],
        "remoteapplicationmode:i:1",
        "remoteapplicationprogram:s:||" + app["ID"],
        "remoteapplicationname:s:" + app["Title"],
        "redirectprinters:i:1",
        "prompt for credentials on client:i:1",
        "promptcredentialonce:i:1", ""])


def find_user(name):
    name = (name or "").lower()
    user = users().get(name)
    if user is None:
        return name, None
    user = dict(user)
    with lock:
        user["Password"] = state["passwords"].get(name, user.get("Password", ""))
        if name in state["unlocked"]:
            user["UserAccountLocked"] = user["UserPasswordExpired"] = False
        woken = state["woken"].get(name)
    if woken is not None and time.time() >= woken:
        user["ServicesOnline"] = True
    return name, user


def details(user, password):
    answer = {k: v for k, v in user.items() if k not in OWN_FIELDS}
    answer["InvalidPassword"] = password != user["Password"]
    cert = user.get("RDPCertificate")
    if cert:
        with open(os.path.join(RUN, cert), "rb") as f:
            answer["RDPCertificate"] = base64.b64encode(f.read()).decode()
        with open(os.path.join(RUN, cert + ".thumbprint")) as f:
            answer["RDPCertificateThumbprint"] = f.read().strip()
    else:
        answer["RDPCertificate"] = ""
    return answer


def rd_client_zip():
    """The RD client download: a zip holding the placeholder msrdcw.exe (stubs/msrdcw)."""
    buffer = io.BytesIO()
    with zipfile.ZipFile(buffer, "w") as z:
        z.write(os.path.join(HERE, "..", "msrdcw", "bin", "Debug", "net48", "msrdcw.exe"), "msrdcw.exe")
    return buffer.getvalue()


def record(file_name, entry):
    with lock, open(os.path.join(RUN, file_name), "a") as f:
        f.write(json.dumps(entry) + "\n")


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def send(self, status, body, content_type="application/json", headers=()):
        if not isinstance(body, bytes):
            body = (body if isinstance(body, str) else json.dumps(body)).encode()
        self.send_response(status)
        for name, value in headers:
            self.send_header(name, value)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        # Headers and body go out in one write, so the whole answer can be read before the
        # client closes its connection group (which it does before reading the body).
        self._headers_buffer.append(b"\r\n" + body)
        self.flush_headers()

    def error(self, status, message):
        self.send(status, {"Message": message})

    def body(self):
        length = int(self.headers.get("Content-Length") or 0)
        return self.rfile.read(length) if length else b""

    def route(self, method):
        url = urlparse(self.path)
        self.query = {k: v[0] for k, v in parse_qs(url.query).items()}
        self.host = (self.headers.get("Host") or "").split(":")[0].lower()
        parts = [unquote(p) for p in url.path.split("/") if p]
        if self.host == "api.ipify.org":
            return self.send(200, self.client_address[0], "text/plain")
        if self.host in ("api.updates.example", "failover.updates.example") and parts[:1] == ["v5"]:
            return self.updates(parts[1:])
        if self.host == "downloads.example" and parts == ["v5", "res", "msrd.zip"]:
            return self.send(200, rd_client_zip(), "application/zip")
        rdweb = data().get("rdweb", {}).get(self.host)
        if rdweb and parts[:1] == ["RDWeb"]:
            return self.rdweb(rdweb, parts)
        if len(parts) >= 3 and parts[1] == "ServiceBroker":
            return getattr(self, method + "_" + parts[2], self.not_found)(parts[3:])
        if len(parts) == 3 and parts[1:] == ["Telemetry", "CWClient"] and method == "POST":
            record("telemetry.jsonl", json.loads(self.body() or b"{}"))
            return self.send(200, "true")
        self.not_found(parts)

    def updates(self, parts):
        """The version server: VersionInfo per SKU, and the update files it names."""
        with open(os.path.join(HERE, "updates.json")) as f:
            updates = json.load(f)
        if len(parts) == 2 and parts[0] == "version" and parts[1] in updates["versions"]:
            return self.send(200, dict(updates["versions"][parts[1]], SKU=parts[1]))
        if len(parts) == 2 and parts[0] == "files" and parts[1] in updates["files"]:
            with open(os.path.join(RUN, updates["files"][parts[1]]), "rb") as f:
                return self.send(200, f.read(), "application/octet-stream")
        self.not_found(parts)

    def rdweb(self, service, parts):
        """RD Web Access: the first request to the feed sets a forms cookie; with that cookie,
        the feed, the apps' icons and their .rdp files are served."""
        cookie = dict(c.strip().split("=", 1) for c in (self.headers.get("Cookie") or "").split(";") if "=" in c).get(".ASPXAUTH")
        with lock:
            known = cookie in state["cookies"]
        if parts[1:] == ["Feed", "webfeed.aspx"] and not known:
            token = "".join(random.choice("0123456789ABCDEF") for _ in range(64))
            with lock:
                state["cookies"].add(token)
            return self.send(200, feed(service), "application/x-msts-radc+xml; charset=utf-8",
                             [("Set-Cookie", f".ASPXAUTH={token}; path=/; HttpOnly")])
        if not known:
            return self.send(401, "Unauthorized", "text/plain")
        if parts[1:] == ["Feed", "webfeed.aspx"]:
            return self.send(200, feed(service), "application/x-msts-radc+xml; charset=utf-8")
        app = next((a for a in service["Apps"] if parts[-1] in (a["ID"] + ".ico", a["ID"] + ".rdp")), None)
        if app is None:
            return self.not_found(parts)
        if parts[-1].endswith(".ico"):
            return self.send(200, blank_icon(), "image/x-icon")
        self.send(200, rdp_file(service, app), "application/x-rdp")

    def not_found(self, _):
        self.send(404, {"Message": "Not found."})

    def do_GET(self):
        self.route("GET")

    def do_PUT(self):
        self.route("PUT")

    def do_POST(self):
        self.route("POST")

    def GET_Detailed(self, _):
        name, user = find_user(self.query.get("Username"))
        if user is None:
            return self.error(404, "Username not found.")
        if user.get("BrokerFails") is True:
            self.close_connection = True
            return
        if user.get("BrokerFails"):
            return self.error(user["BrokerFails"], "An error has occurred.")
        self.send(200, details(user, unquote_plus(self.headers.get("Password", ""))))

    def PUT_WakeOnDemand(self, _):
        name, user = find_user(self.query.get("Username"))
        if user is None:
            return self.error(404, "Username not found.")
        with lock:
            state["woken"].setdefault(name, time.time() + user.get("WakeSeconds", 5))
        self.send(200, "true")

    def GET_WakeOnDemand(self, _):
        name, user = find_user(self.query.get("Username"))
        if user is None:
            return self.error(404, "Username not found.")
        self.send(200, "true" if user.get("ServicesOnline") else "false")

    def POST_SendForgottenPasswordCode(self, rest):
        """Makes a six-character code and sends it as mail or SMS: here, a line in the outbox."""
        name, user = find_user(rest[0] if rest else "")
        if user is None:
            return self.error(400, "Username not found.")
        by_mail = self.query.get("SendAsEmail", "").lower() == "true"
        to = user.get("UserEmail") if by_mail else user.get("UserPhone")
        if not to:
            return self.error(400, "There is no email address configured for this user account." if by_mail
                              else "There is no phone number configured for this user account.")
        code = "".join(random.choice(string.ascii_uppercase + string.digits) for _ in range(6))
        with lock:
            state["codes"][name] = code
        record("outbox.jsonl", {"username": name, "via": "Email" if by_mail else "SMS", "to": to, "code": code})
        self.send(200, "true")

    def PUT_ResetForgottenPasswordByCode(self, _):
        request = json.loads(self.body() or b"{}")
        name, user = find_user(request.get("userName"))
        if user is None:
            return self.error(400, "Username not found.")
        with lock:
            valid = request.get("code") and state["codes"].get(name) == request.get("code")
        if not valid:
            return self.error(400, "The specified password reset code is not valid.")
        if len(request.get("newPassword") or "") < user.get("PasswordMinLength", 6):
            return self.error(400, "The password does not meet the password policy requirements.")
        with lock:
            del state["codes"][name]
            state["passwords"][name] = request["newPassword"]
            state["unlocked"].add(name)
        self.send(200, "true")

    def log_message(self, fmt, *args):
        sys.stderr.write("%s %s\n" % (self.host if hasattr(self, "host") else "-", fmt % args))


def main():
    server = ThreadingHTTPServer(("127.0.0.1", 443), Handler)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(os.path.join(RUN, "server.crt"), os.path.join(RUN, "server.key"))
    server.socket = context.wrap_socket(server.socket, server_side=True, do_handshake_on_connect=False)
    server.serve_forever()


if __name__ == "__main__":
    main()
