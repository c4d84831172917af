#!/usr/bin/env bash
# Starts the courier company's server stand-in on 127.0.0.1:$PORT (default 8443), with a working
# copy of its data in .run/, then the handheld program. On its login screen use Web Site "acme",
# Server "127.0.0.1:8443" and a driver of stubs/Server/data.txt (bob / bob123).
set -e
cd "$(dirname "$0")"
dotnet build all.slnx -nologo -v q >/dev/null
port=${PORT:-8443}
bash stubs/Server/make-cert.sh .run/cert
mono stubs/Server/bin/Debug/net48/Server.exe "$port" .run/cert/cert.pfx x stubs/Server/data.txt .run/data.txt > .run/server.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until grep -q Listening .run/server.log; do kill -0 $server; sleep 0.2; done
cat .run/server.log
export MONO_IOMAP=all
$( [ -z "$DISPLAY" ] && echo xvfb-run -a ) mono comalmevan/bin/Debug/net48/comalmevan.exe
