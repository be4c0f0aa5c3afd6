#!/usr/bin/env bash
# ReaderSim start script: builds the reader stand-in and the pty shim, starts the stand-in for one
# reader model on 127.0.0.1:<port> (the program's TCP/IP connect) and bridges a pseudo-terminal
# named /dev/ttyUSB<n> to it with socat (the program's serial connect; SerialPort.GetPortNames
# lists it). Runs until stopped with Ctrl+C.
#   usage: stubs/ReaderSim/start.sh <model> [port, default 10001] [n of /dev/ttyUSB<n>, default 77] [--discovery]
#   (--discovery: it also answers the program's network devices search, see tSimDiscovery.cs)
#   models: hprplus hprlite gprplus bpr3001 rs601 pocket measuringboard usblogger bleasr650 blerm310
#           is1001 is1001mux is1001mc bleis1001 blealeis bioprobe
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
model=${1:?usage: start.sh <model> [port] [ttyUSB number]}
port=${2:-10001}
tty=/dev/ttyUSB${3:-77}
out=$here/bin/Release/net48

dotnet build "$here/ReaderSim.csproj" -c Release -nologo -v q >/dev/null
gcc -shared -fPIC -o "$out/libptyshim.so" "$here/ptyshim.c" -ldl

mono "$out/ReaderSim.exe" --model "$model" --port "$port" "${@:4}" &
sim=$!
# socat holds the pty open and passes what the program writes to it on to the stand-in and back;
# should it end, the loop lays the pty out again.
(
  while kill -0 "$sim" 2>/dev/null; do
    socat pty,link="$tty",raw,echo=0 tcp:127.0.0.1:"$port" 2>/dev/null || sleep 0.5
  done
) &
bridge=$!
trap 'pkill -P "$bridge" 2>/dev/null; kill "$bridge" "$sim" 2>/dev/null; rm -f "$tty"' EXIT INT TERM

sleep 1
echo "TCP/IP connect: IP address 127.0.0.1, port $port"
echo "Serial connect: $tty"
echo "Start the program with the pty shim preloaded for the serial connect:"
echo "  LD_PRELOAD=$out/libptyshim.so xvfb-run -a mono <path to DeviceMan.exe>"
wait "$sim"
