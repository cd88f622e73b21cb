#!/usr/bin/env bash
# Builds everything (with the theme's script.dll and SharedLibrary.dll for the backend stand-in),
# starts the backend stand-in on 127.0.0.1, and runs the app against it. Arguments: an optional
# scene name (such as TestGround). COLORING_PORT picks the port (default 3000).
set -euo pipefail
cd "$(dirname "$0")/.."
port=${COLORING_PORT:-3000}
dotnet build ColoringScreen.slnx -v q -nologo
(cd stubs/server && npm ci --no-audit --no-fund --silent)
COLORING_PORT=$port node stubs/server/server.js &
server=$!
trap 'kill $server' EXIT
sleep 1
COLORING_SERVER_URL=http://127.0.0.1:$port dotnet example/bin/Debug/net10.0/example.dll "$@"
