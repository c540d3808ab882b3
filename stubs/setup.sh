#!/usr/bin/env bash
# Sets up the stand-ins on this machine after a build and starts them (run as root, from
# anywhere): installs the client through the installer stand-in; builds the update the version
# server offers; makes a local CA that Mono trusts, with a certificate for every host name the
# code fixes or the broker's data names; maps those names to 127.0.0.1; starts the broker
# stand-in (HTTPS, port 443) and the SMTP stand-in (port 2525).
# `bash stubs/setup.sh stop` stops what it started.
set -e
cd "$(dirname "$0")/.."
RUN=stubs/run
mkdir -p "$RUN"
for pid in "$RUN"/*.pid; do
    [ -f "$pid" ] && kill "$(cat "$pid")" 2> /dev/null || true
    rm -f "$pid"
done
[ "${1:-}" = stop ] && exit 0

MONO_IOMAP=all mono stubs/Installer/bin/Debug/net48/Installer.exe CloudWorkspaceClient/bin/Debug/net48
ln -sf "$PWD/stubs/bin/ie4uinit.exe" "$(sed -n 's/^UpdaterParentPath=//p' stubs/Installer/install.ini)/ie4uinit.exe"
# The update the version server offers: the same client, built as version 2.0.0
dotnet build CloudWorkspaceClient/CloudWorkspaceClient.csproj -nologo -v q -p:Version=2.0.0 \
    -p:IntermediateOutputPath=obj/update/ -o "$RUN/update" > /dev/null

HOSTS="api.broker.example legacy-api.broker.example dev-api.broker.example api.desktop-portal.example
 api.updates.example failover.updates.example downloads.example api.ipify.org
 $(python3 -c 'import json, sys
from urllib.parse import urlparse
names = set()
for u in json.load(open("stubs/broker/users.json"))["users"].values():
    names.update(u.get(k) for k in ("SecureGatewayAddress", "ConnectionAddress", "H5Gateway"))
    names.update(urlparse(s.get("RemoteAppURL") or "").hostname for s in [u] + u.get("ApplicationServices", []))
print(" ".join(sorted(n for n in names if n)))')"

# The CA is made once per machine (a new name each time, as Mono's store keys on it).
CA=/var/lib/cloud-workspace-standin
if [ ! -f "$CA/ca.key" ]; then
    mkdir -p "$CA"
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=Cloud Workspace stand-in CA $(date +%s)" \
        -addext basicConstraints=critical,CA:true -keyout "$CA/ca.key" -out "$CA/ca.crt" 2> /dev/null
    cp "$CA/ca.crt" /usr/local/share/ca-certificates/cloud-workspace-standin.crt
    update-ca-certificates > /dev/null 2>&1
fi
SAN=$(for h in $HOSTS; do printf 'DNS:%s,' "$h"; done)
openssl req -newkey rsa:2048 -nodes -subj "/CN=api.broker.example" -keyout "$RUN/server.key" -out "$RUN/server.csr" 2> /dev/null
openssl x509 -req -in "$RUN/server.csr" -CA "$CA/ca.crt" -CAkey "$CA/ca.key" -set_serial "0x$(openssl rand -hex 8)" -days 825 \
    -extfile <(echo "subjectAltName=${SAN%,}") -out "$RUN/server.crt" 2> /dev/null
openssl req -x509 -newkey rsa:2048 -nodes -days 825 -subj "/CN=ACME RDP signing" -keyout "$RUN/rdp.key" -out "$RUN/rdp.crt" 2> /dev/null
openssl pkcs12 -export -in "$RUN/rdp.crt" -inkey "$RUN/rdp.key" -passout pass:signing \
    -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1 -out "$RUN/rdp-signing.pfx"
openssl x509 -in "$RUN/rdp.crt" -noout -fingerprint -sha1 | sed 's/.*=//; s/://g' > "$RUN/rdp-signing.pfx.thumbprint"

sed -i '/# cloud-workspace-standin$/d' /etc/hosts
echo "127.0.0.1 $(echo $HOSTS) # cloud-workspace-standin" >> /etc/hosts

python3 stubs/broker/broker.py "$RUN" 2>> "$RUN/broker.log" &
echo $! > "$RUN/broker.pid"
python3 stubs/smtp/smtp.py "$RUN" 2>> "$RUN/smtp.log" &
echo $! > "$RUN/smtp.pid"
for port in 443 2525; do
    for _ in $(seq 50); do
        (exec 3<> "/dev/tcp/127.0.0.1/$port") 2> /dev/null && break
        sleep 0.2
    done
done
