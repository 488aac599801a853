#!/usr/bin/env bash
# Starts the server program on 127.0.0.1: the database stand-in first (scripts/start-db.sh: PostgreSQL on
# 127.0.0.1:5433), then ShSERVER (ShSERVER.exe under Mono), which hosts ILordaliaServer at the address of its
# settings (DBServerString, default 127.0.0.1:8000/LordaliaServer) over the Lordalia.config beside it.
# An address given as the first argument (host:port/path) replaces the setting. Ctrl+C stops the server.
# The vendor's web services (scripts/start-services.sh, 127.0.0.1:8090) are started too when they do not answer, and
# stopped with the server.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
export MONO_IOMAP=all
"$root/scripts/start-db.sh"
services=""
if ! curl -s -o /dev/null "http://127.0.0.1:${LORDALIA_SERVICESPORT:-8090}/crs/pms2web.asmx?WSDL"; then
  "$root/scripts/start-services.sh" > "${TMPDIR:-/tmp}/lordalia-services.log" 2>&1 &
  services=$!
fi
exe="$root/ShSERVER/bin/Debug/ShSERVER.exe"
if [ ! -f "$exe" ]; then
  dotnet build "$root/ShSERVER/ShSERVER.csproj" -nologo -v q -clp:ErrorsOnly
fi
cd "$(dirname "$exe")"
[ -z "$services" ] && exec mono "$exe" "$@"
trap 'kill $services 2>/dev/null || true' EXIT
mono "$exe" "$@"
