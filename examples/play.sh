#!/usr/bin/env bash
# Starts the stand-in platform API server (stubs/ApiServer) and the Player together, and stops the
# server when the Player ends. Arguments go to the Player; API_PORT sets the server's port.
set -euo pipefail
cd "$(dirname "$0")/.."
port=${API_PORT:-5080}
dotnet build -nologo -v q stubs/ApiServer >/dev/null
dotnet build -nologo -v q examples/Player >/dev/null
dotnet stubs/ApiServer/bin/Debug/net10.0/ApiServer.dll --port "$port" > api-server.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 100); do (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.1; done
dotnet examples/Player/bin/Debug/net10.0/Player.dll --map "https://api.example/=http://127.0.0.1:$port/" "$@"
