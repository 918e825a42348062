#!/bin/sh
# Starts the replacement server (stubs/BookStoreApi) and the phone stand-in (this project) against it.
# Usage: stubs/PhoneHost/start.sh [URL]   (server address, default http://127.0.0.1:9092)
# The server's log goes to ${TMPDIR:-/tmp}/BookStoreApi.log; the phone reads input lines (--help lists them).
set -e
cd "$(dirname "$0")/../.."
url=${1:-http://127.0.0.1:9092}
log=${TMPDIR:-/tmp}/BookStoreApi.log
for project in stubs/BookStoreApi stubs/PhoneHost; do
    out=$(dotnet build $project -v q --nologo 2>&1) || { echo "$out" >&2; exit 1; }
done
dotnet run --no-build --project stubs/BookStoreApi -- --urls "$url" >"$log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT INT TERM
until curl -sf "$url/books/index" >/dev/null; do
    kill -0 $server 2>/dev/null || { echo "the server did not start, see $log" >&2; exit 1; }
    sleep 0.5
done
dotnet run --no-build --project stubs/PhoneHost -- --api "$url"
