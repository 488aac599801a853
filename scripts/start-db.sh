#!/usr/bin/env bash
# Starts the PostgreSQL cluster that stands in for SQL Server (127.0.0.1:5433, database/role lordalia) and creates
# the database from BelraBex/Database/Schema.sql through the SQL Server stand-in. Safe to run twice: when the
# cluster is up and the schema file is unchanged, it only checks and returns.
#   start-db.sh [database] [--fresh] [schema.sql]   database: default lordalia (the programs'); --fresh: made anew in any
#   case; schema.sql: another schema file (LANREVO/Database/CRS.sql for the CRS database LordaliaCRS)
# LORDALIA_PGDATA (default /var/tmp/lordalia-pg) and LORDALIA_PGPORT (default 5433) move the cluster.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
PGBIN=${PGBIN:-$(ls -d /usr/lib/postgresql/15/bin 2>/dev/null || ls -d /usr/lib/postgresql/*/bin | tail -1)}
PGDATA=${LORDALIA_PGDATA:-/var/tmp/lordalia-pg}
PORT=${LORDALIA_PGPORT:-5433}
SCHEMA="$root/BelraBex/Database/Schema.sql"
DB=lordalia; FRESH=
for a in "$@"; do case "$a" in --fresh) FRESH=1 ;; *.sql) SCHEMA=$(cd "$(dirname "$a")" && pwd)/$(basename "$a") ;; *) DB=$a ;; esac; done
CONN="Host=127.0.0.1;Port=$PORT;Database=$DB;Username=lordalia;Password=lordalia"
EXE="$root/stubs/SqlServerStandIn/bin/Debug/SqlServerStandIn.exe"

as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
psql_pg() { PGOPTIONS="-c client_min_messages=warning" as_pg "$PGBIN/psql" -h 127.0.0.1 -p $PORT -U postgres -d postgres -v ON_ERROR_STOP=1 -qtA "$@"; }

if [ ! -s "$PGDATA/PG_VERSION" ]; then
  mkdir -p "$PGDATA"
  [ "$(id -u)" = 0 ] && chown postgres: "$PGDATA"
  chmod 700 "$PGDATA"
  as_pg "$PGBIN/initdb" -D "$PGDATA" -U postgres -A trust -E UTF8 --locale=C.UTF-8 >/dev/null
fi
if ! as_pg "$PGBIN/pg_ctl" -D "$PGDATA" status >/dev/null 2>&1; then
  as_pg "$PGBIN/pg_ctl" -D "$PGDATA" -w -l "$PGDATA/server.log" \
    -o "-c listen_addresses=127.0.0.1 -p $PORT -k /tmp -c fsync=off -c max_connections=200" start >/dev/null
fi

# role and database
psql_pg -c "DO \$\$BEGIN IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname='lordalia') THEN CREATE ROLE lordalia LOGIN PASSWORD 'lordalia'; END IF; END\$\$;"
sum=$(sha1sum "$SCHEMA" | cut -d' ' -f1)
have=$(cat "$PGDATA/$DB-schema.sha1" 2>/dev/null || true)
exists=$(psql_pg -c "SELECT 1 FROM pg_database WHERE datname='$DB'")
if [ "$exists" = 1 ] && [ "$sum" = "$have" ] && [ -z "$FRESH" ]; then
  exit 0
fi
# the schema changed (or first start): build the database afresh
psql_pg -c "DROP DATABASE IF EXISTS \"$DB\" WITH (FORCE)"
psql_pg -c "CREATE DATABASE \"$DB\" OWNER lordalia ENCODING 'UTF8' TEMPLATE template0"
rm -f "$PGDATA/$DB-schema.sha1"
if [ ! -f "$EXE" ] || [ -n "$(find "$root/stubs/SqlServerStandIn/src" -newer "$EXE" -name '*.cs' | head -1)" ]; then
  dotnet build "$root/stubs/SqlServerStandIn/SqlServerStandIn.csproj" -nologo -v q -clp:ErrorsOnly >/dev/null
fi
mono "$EXE" --create-schema "$SCHEMA" "$CONN"
echo "$sum" > "$PGDATA/$DB-schema.sha1"
