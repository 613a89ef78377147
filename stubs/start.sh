#!/bin/bash
# Stand-in start (stubs/): builds the module stand-in, joins a pseudo-terminal pair in place of
# the cable to the XBee module and starts XbeeServer with the library that lets Mono open it.
# XbeeServer's serial port: /tmp/xbee-server (type it in the port box); the module's end, where
# stubs/XbeeModule.exe writes frames: /tmp/xbee-module.
set -e
cd "$(dirname "$0")/.."
gcc -shared -fPIC -o stubs/ptyfix.so stubs/ptyfix.c -ldl
mcs -out:stubs/XbeeModule.exe stubs/XbeeModule.cs
xbuild /nologo /verbosity:quiet XbeeServer.csproj
socat pty,link=/tmp/xbee-server,raw,echo=0 pty,link=/tmp/xbee-module,raw,echo=0 &
trap "kill $!" EXIT
LD_PRELOAD="$PWD/stubs/ptyfix.so" MONO_IOMAP=all mono bin/Release/XbeeServer.exe
