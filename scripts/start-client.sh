#!/usr/bin/env bash
# Starts the front desk client (WelroVex, WelroVex.exe under Mono) against the server on 127.0.0.1: first the
# server (scripts/start-server.sh, which starts the database stand-in too) unless one already answers at
# 127.0.0.1:8000/LordaliaServer (the DBServerString of the client's Lordalia.config), then the client on $DISPLAY,
# or under Xvfb (xvfb-run) when there is no display. The vendor's web services (scripts/start-services.sh,
# 127.0.0.1:8090) are started first when they do not answer. Closing the client stops what this script started.
# First login: user admin, password admin (the seed data of BelraBex/Database/Schema.sql, venue "Lordalia").
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
export MONO_IOMAP=all
# the engine of the WebBrowser controls (the Xero connection): stubs/MonoWebKit beside WelroVex.exe
export MONO_BROWSER_ENGINE=webkit
url="http://127.0.0.1:8000/LordaliaServer"
exe="$root/WelroVex/bin/Debug/WelroVex.exe"
if [ ! -f "$exe" ]; then
  dotnet build "$root/WelroVex/WelroVex.csproj" -nologo -v q -clp:ErrorsOnly
fi

server=""
services=""
trap 'kill $server $services 2>/dev/null || true' EXIT
crs="http://127.0.0.1:${LORDALIA_SERVICESPORT:-8090}/crs/pms2web.asmx?WSDL"
if ! curl -s -o /dev/null "$crs"; then
  "$root/scripts/start-services.sh" > "${TMPDIR:-/tmp}/lordalia-services.log" 2>&1 &
  services=$!
  for _ in $(seq 1 120); do
    curl -s -o /dev/null "$crs" && break
    kill -0 $services 2>/dev/null || { echo "the web services stopped; see ${TMPDIR:-/tmp}/lordalia-services.log" >&2; exit 1; }
    sleep 1
  done
fi
if ! curl -s -o /dev/null "$url"; then
  "$root/scripts/start-server.sh" > "${TMPDIR:-/tmp}/lordalia-server.log" 2>&1 &
  server=$!
  for _ in $(seq 1 120); do
    curl -s -o /dev/null "$url" && break
    kill -0 $server 2>/dev/null || { echo "the server stopped; see ${TMPDIR:-/tmp}/lordalia-server.log" >&2; exit 1; }
    sleep 1
  done
fi

cd "$(dirname "$exe")"
if [ -n "${DISPLAY:-}" ]; then
  mono "$exe"
else
  xvfb-run -a -s "-screen 0 1280x1024x24" mono "$exe"
fi
