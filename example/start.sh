#!/usr/bin/env bash
# Starts the servers' stand-in and the host example together. Type: back | click NAME | quit.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build Game.sln -nologo -v q >/dev/null
port=${GAME_SERVER_PORT:-18080}
exec 3< <(GAME_SERVER_PORT=$port exec dotnet stubs/server/bin/Debug/net10.0/Server.dll stubs/server/settings.json)
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
read -r ready <&3 && echo "server stand-in: $ready"
GAME_SERVER=http://127.0.0.1:$port dotnet run --no-build --project example
