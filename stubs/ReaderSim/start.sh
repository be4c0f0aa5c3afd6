#!/usr/bin/env bash
# ReaderSim start script: builds the reader stand-in and the pty shim, starts the stand-in for one
# reader model on 127.0.0.1:<port> (the program's TCP/IP connect) and bridges a pseudo-terminal
# named /dev/ttyUSB<n> to it with socat (the program's serial connect; SerialPort.GetPortNames
# lists it). Runs until stopped with Ctrl+C. Further arguments are the stand-in's options (ReaderSim.exe's usage):
# with --link hid (hprplus, is1001) the reader speaks in USB HID reports on /dev/hidraw<n> instead, a pty
# whose reads end after 0.2 s without data (the program's HID reads wait on them); the program finds it
# through the setting DEVICEMAN_HID_DEVICE (stubs/Hid.cs). With --discovery it also answers the program's
# network devices search (tSimDiscovery.cs); with --aes-key "<4 key lines>" or --password <pw> it is a network module set
# up for AES-256 or a password (tSimNetModule.cs).
#   usage: stubs/ReaderSim/start.sh <model> [port, default 10001] [n of /dev/ttyUSB<n>, default 77] [options]
#   models: hprplus hprlite gprplus bpr3001 rs601 pocket measuringboard usblogger bleasr650 blerm310
#           is1001 is1001mux is1001mc bleis1001 blealeis bioprobe
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
model=${1:?usage: start.sh <model> [port] [ttyUSB number]}
port=${2:-10001}
tty=/dev/ttyUSB${3:-77}
hid=
[[ " ${*:4} " != *" --link hid "* ]] || { hid=hid; tty=/dev/hidraw${3:-77}; }
out=$here/bin/Release/net48

dotnet build "$here/ReaderSim.csproj" -c Release -nologo -v q >/dev/null
gcc -shared -fPIC -o "$out/libptyshim.so" "$here/ptyshim.c" -ldl

mono "$out/ReaderSim.exe" --model "$model" --port "$port" "${@:4}" &
sim=$!
# socat holds the pty open and passes what the program writes to it on to the stand-in and back;
# should it end, the loop lays the pty out again.
(
  while kill -0 "$sim" 2>/dev/null; do
    socat pty,link="$tty",raw,echo=0${hid:+,min=0,time=2} tcp:127.0.0.1:"$port" 2>/dev/null || sleep 0.5
  done
) &
bridge=$!
trap 'pkill -P "$bridge" 2>/dev/null; kill "$bridge" "$sim" 2>/dev/null; rm -f "$tty"' EXIT INT TERM

sleep 1
echo "TCP/IP connect: IP address 127.0.0.1, port $port"
case "$hid$model" in hidhprplus) echo "USB HID connect: DEVICEMAN_HID_DEVICE=$tty:0525:A4AC" ;; hidis1001) echo "USB HID connect: DEVICEMAN_HID_DEVICE=$tty:25E5:0164" ;; *) echo "Serial connect: $tty" ;; esac
echo "Start the program with the pty shim preloaded for the serial connect and the outside programs' stand-ins on PATH:"
echo "  PATH=$(dirname "$here")/outside:\$PATH LD_PRELOAD=$out/libptyshim.so xvfb-run -a mono <path to DeviceMan.exe>"
wait "$sim"
