#!/usr/bin/env bash
# Starts the vendor's web services on 127.0.0.1: the site LANREVO/site (crs/pms2web.asmx, crs/GuestAPI.asmx,
# SHD2Web/SHD2Web.asmx) served by stubs/AsmxHost (System.Web's runtime behind an HttpListener, standing in for IIS)
# on port 8090, or on the port given as the first argument (or LORDALIA_SERVICESPORT). First the database stand-in
# with the CRS database LordaliaCRS (scripts/start-db.sh, LANREVO/Database/CRS.sql); the site's Lordalia.config
# points LANREVO at it. The site's bin/ is filled from the build (LANREVO's output, the stand-in, the host).
# Ctrl+C stops the host.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
export MONO_IOMAP=all
port=${1:-${LORDALIA_SERVICESPORT:-8090}}
site="$root/LANREVO/site"
host="$root/stubs/AsmxHost/bin/Debug/AsmxHost.exe"
standin="$root/stubs/SqlServerStandIn/bin/Debug"
"$root/scripts/start-db.sh" LordaliaCRS "$root/LANREVO/Database/CRS.sql"
# and the help desk's database LordaliaWebHD (LanteLio/Database/LordaliaWebHD.sql) that SHD2Web's LanteLio reads
"$root/scripts/start-db.sh" LordaliaWebHD "$root/LanteLio/Database/LordaliaWebHD.sql"
[ -f "$root/LANREVO/bin/Debug/LANREVO.dll" ] || dotnet build "$root/LANREVO/LANREVO.csproj" -nologo -v q -clp:ErrorsOnly
[ -f "$host" ] || dotnet build "$root/stubs/AsmxHost/AsmxHost.csproj" -nologo -v q -clp:ErrorsOnly
mkdir -p "$site/bin"
cp "$standin"/*.dll "$standin/SqlServerStandIn.exe" "$site/bin/"
cp "$root"/LANREVO/bin/Debug/*.dll "$root/LANREVO/bin/Debug/SemperCRS.config" "$host" "$site/bin/"
exec mono "$host" "$port" "$site"
