#!/usr/bin/env bash
# The start in one command: builds the stand-in servers and the example, starts the servers in the background
# on free (or given) loopback ports, runs the example with this script's standard input, and stops the servers
# at the end. Settings (environment): GAME_DATA_PATH (the game's data folder, default data/client),
# GAME_SERVER_DATA (the servers' accounts and players, default data/server), GAME_WEB_PORT, GAME_BILLING_PORT,
# GAME_SERVER_PORT (default 0: a free port each). Build output and the game's log go to standard error.
set -euo pipefail

root=$(cd "$(dirname "$0")/.." && pwd)
data=${GAME_DATA_PATH:-$root/data/client}
server_data=${GAME_SERVER_DATA:-$root/data/server}
mkdir -p "$data" "$server_data"

dotnet build "$root/stubs/Server/Server.csproj" -v q -nologo >&2
dotnet build "$root/example/Example.csproj" -v q -nologo >&2

log=$(mktemp)
GAME_WEB_PORT=${GAME_WEB_PORT:-0} GAME_BILLING_PORT=${GAME_BILLING_PORT:-0} GAME_SERVER_PORT=${GAME_SERVER_PORT:-0} \
GAME_SERVER_DATA=$server_data \
    dotnet "$root/stubs/Server/bin/Debug/net10.0/Server.dll" < /dev/null > "$log" 2>&1 &
server=$!
stop() {
    kill "$server" 2> /dev/null || true
    wait "$server" 2> /dev/null || true
    rm -f "$log"
}
trap stop EXIT

# The servers print one line once they listen: "web http://127.0.0.1:<port>/ billing ... game ... data ...".
url=
for _ in $(seq 1 100); do
    url=$(awk '$1 == "web" { print $2; exit }' "$log")
    [ -n "$url" ] && break
    kill -0 "$server" 2> /dev/null || break
    sleep 0.1
done
if [ -z "$url" ]; then
    echo "the stand-in servers did not start:" >&2
    cat "$log" >&2
    exit 1
fi
echo "servers: $(head -n 1 "$log")" >&2

dotnet "$root/example/bin/Debug/net10.0/Example.dll" --url "$url" --data "$data"
