#!/usr/bin/env bash
# Starts the vendor's web services on 127.0.0.1: the site 002_LANREVO/site (crs/pms2web.asmx, crs/GuestAPI.asmx,
# SHD2Web/SHD2Web.asmx) served by stubs/AsmxHost (System.Web's runtime behind an HttpListener, standing in for IIS)
# on port 8090, or on the port given as the first argument (or LORDALIA_SERVICESPORT). The site's bin/ is filled
# from the build (002_LANREVO's output and the host). Ctrl+C stops the host.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
export MONO_IOMAP=all
port=${1:-${LORDALIA_SERVICESPORT:-8090}}
site="$root/002_LANREVO/site"
host="$root/stubs/AsmxHost/bin/Debug/AsmxHost.exe"
[ -f "$root/002_LANREVO/bin/Debug/LANREVO.dll" ] || dotnet build "$root/002_LANREVO/LANREVO.csproj" -nologo -v q -clp:ErrorsOnly
[ -f "$host" ] || dotnet build "$root/stubs/AsmxHost/AsmxHost.csproj" -nologo -v q -clp:ErrorsOnly
mkdir -p "$site/bin"
cp "$root"/002_LANREVO/bin/Debug/*.dll "$host" "$site/bin/"
# the database provider that the site's Lordalia.config names (the SQL Server stand-in), for the help desk's LanteLio
standin="$root/stubs/SqlServerStandIn/bin/Debug"
[ -f "$standin/SqlServerStandIn.exe" ] || dotnet build "$root/stubs/SqlServerStandIn/SqlServerStandIn.csproj" -nologo -v q -clp:ErrorsOnly
cp "$standin"/*.dll "$standin/SqlServerStandIn.exe" "$site/bin/"
exec mono "$host" "$port" "$site"
