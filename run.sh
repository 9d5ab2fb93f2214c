#!/usr/bin/env bash
# Starts the game server stand-in on this machine and runs the example host against it:
#   bash run.sh [e-mail]     (default: a new player, new-player@example.com)
set -e
cd "$(dirname "$0")"
port=${STANDIN_SERVER_PORT:-8085}
export STANDIN_WEB_BASE=http://127.0.0.1:$port
export STANDIN_DATA_PATH=${STANDIN_DATA_PATH:-$PWD/.standin-data}
dotnet build -v q -nologo stubs/GameServer/GameServer.csproj >/dev/null
dotnet build -v q -nologo example/Example.csproj >/dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$port" &
server=$!
trap 'kill $server' EXIT
sleep 1
dotnet example/bin/Debug/net10.0/Example.dll "${1:-new-player@example.com}"
