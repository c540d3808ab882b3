#!/usr/bin/env bash
# Sets up the stand-ins on this machine after a build (run from anywhere, as root):
# `bash stubs/setup.sh` installs the client through the installer stand-in;
# `bash stubs/setup.sh stop` stops what it started.
set -e
cd "$(dirname "$0")/.."
if [ "${1:-}" = stop ]; then
    exit 0
fi
mono stubs/Installer/bin/Debug/net48/Installer.exe 001_CloudWorkspaceClient/bin/Debug/net48
