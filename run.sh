#!/bin/bash
# Builds, starts the server stand-in (stubs/GameServer) on 127.0.0.1 in the background and runs the
# game (example/) in the foreground with stdin as its typed input. Options go to the game:
#   bash run.sh [--pad|--android|--web] [--screen WxH]
# Server log: /tmp/gameserver.log; its console reads the typed `server LINE` lines (written to /tmp/gameserver.in).
set -e
cd "$(dirname "$0")"
dotnet build stubs/GameServer/GameServer.csproj -nologo -v q -clp:ErrorsOnly >/tmp/gameserver-build.log \
    || { cat /tmp/gameserver-build.log; exit 1; }
dotnet build example/Example.csproj -nologo -v q -clp:ErrorsOnly >/tmp/example-build.log \
    || { cat /tmp/example-build.log; exit 1; }

if (exec 4<>/dev/tcp/127.0.0.1/9527) 2>/dev/null; then
    echo "port 9527 is in use (another server stand-in running?)"; exit 1
fi
rm -f /tmp/gameserver.in /tmp/gameportal-9528.pem && mkfifo /tmp/gameserver.in
exec 3<>/tmp/gameserver.in
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll </tmp/gameserver.in >/tmp/gameserver.log 2>&1 3>&- &
SERVER=$!
stop() {
    exec 3>&-
    kill $SERVER 2>/dev/null || true
    for i in $(seq 30); do kill -0 $SERVER 2>/dev/null || break; sleep 0.1; done
    kill -9 $SERVER 2>/dev/null || true
    rm -f /tmp/gameserver.in
}
trap stop EXIT
for i in $(seq 100); do
    [ -s /tmp/gameportal-9528.pem ] && (exec 4<>/dev/tcp/127.0.0.1/9527) 2>/dev/null && break
    kill -0 $SERVER 2>/dev/null || { echo "server stand-in failed, see /tmp/gameserver.log"; exit 1; }
    sleep 0.1
done

GAME_SERVER_CONSOLE=/tmp/gameserver.in http_proxy=http://127.0.0.1:9528 SSL_CERT_FILE=/tmp/gameportal-9528.pem dotnet example/bin/Debug/net10.0/Example.dll "$@"
