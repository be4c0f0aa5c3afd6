#!/usr/bin/env bash
# ReaderSim firmware server: stands in for the maker's firmware update server. Writes a folder
# holding the catalogue autoupdate.xml and firmware zips (IS1001, USB Data Logger, Measuring and
# BioProbe board .s19 images, see tSimFirmware.cs) and serves it on 127.0.0.1 with Python's HTTP
# server until stopped with Ctrl+C.
# Point the program at it with the FirmwareUpdatesURL setting (tAppSettings) in its settings file.
#   usage: stubs/ReaderSim/firmware-server.sh [port, default 8650] [folder, default /tmp/readersim-firmware]
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${1:-8650}
folder=${2:-/tmp/readersim-firmware}
out=$here/bin/Release/net48

dotnet build "$here/ReaderSim.csproj" -c Release -nologo -v q >/dev/null
mono "$out/ReaderSim.exe" --firmware "$folder"
echo "FirmwareUpdatesURL: http://127.0.0.1:$port/"
exec python3 -m http.server "$port" --bind 127.0.0.1 --directory "$folder"
