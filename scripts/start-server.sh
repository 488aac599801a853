#!/usr/bin/env bash
# Starts the server program on 127.0.0.1: the database stand-in first (scripts/start-db.sh: PostgreSQL on
# 127.0.0.1:5433), then 019_ShSERVER (ShSERVER.exe under Mono), which hosts ILordaliaServer at the address of its
# settings (DBServerString, default 127.0.0.1:8000/LordaliaServer) over the Lordalia.config beside it.
# An address given as the first argument (host:port/path) replaces the setting. Ctrl+C stops the server.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
export MONO_IOMAP=all
"$root/scripts/start-db.sh"
exe="$root/019_ShSERVER/bin/Debug/ShSERVER.exe"
if [ ! -f "$exe" ]; then
  dotnet build "$root/019_ShSERVER/ShSERVER.csproj" -nologo -v q -clp:ErrorsOnly
fi
cd "$(dirname "$exe")"
exec mono "$exe" "$@"
