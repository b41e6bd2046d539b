#!/usr/bin/env bash
# Starts the game here: builds it, brings up the scores and downloads sites' stand-in on a free port,
# then the host with that stand-in as its proxy. The options go to the host.
set -e
cd "$(dirname "$0")"
dotnet build example -v q --nologo >/dev/null
dotnet build stubs/ScoresServer -v q --nologo >/dev/null
out=$(mktemp)
dotnet stubs/ScoresServer/bin/Debug/net10.0/ScoresServer.dll >"$out" &
server=$!
trap 'kill $server; rm -f "$out"' EXIT
until grep -q 'on port' "$out"; do sleep 0.1; done
http_proxy=http://127.0.0.1:$(grep -o '[0-9]*$' "$out") dotnet example/bin/Debug/net10.0/Host.dll "$@"
