#!/usr/bin/env bash
# Builds the whole solution and runs every test under Mono; ends with one line "N passed, N failed".
set -u
root=$(cd "$(dirname "$0")/.." && pwd)
cd "$root"
export MONO_IOMAP=all
dotnet build Suite.sln -c Debug -nologo -v q -clp:ErrorsOnly || { echo "build failed"; exit 1; }
# the tests' own database, made afresh from the schema for each run; the programs' database (lordalia) is never written
export LORDALIA_TESTDB=${LORDALIA_TESTDB:-lordalia_test}
scripts/start-db.sh "$LORDALIA_TESTDB" --fresh || { echo "database start failed"; exit 1; }
# and the tests' CRS database (the web services' LordaliaCRS), named after it
scripts/start-db.sh "${LORDALIA_TESTDB}_crs" --fresh LANREVO/Database/CRS.sql || { echo "database start failed"; exit 1; }
# and the tests' help-desk database (LanteLio's LordaliaWebHD), named after it
scripts/start-db.sh "${LORDALIA_TESTDB}_hd" LanteLio/Database/LordaliaWebHD.sql --fresh || { echo "database start failed"; exit 1; }
pkgs=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$pkgs/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# every test project that the solution builds: tests/<Name>/<Name>.csproj -> bin/Debug/<Name>.dll
dlls=$(grep -oE 'tests[\\/][^"]+\.csproj' Suite.sln | tr '\\' '/' | sed -E 's#^(tests/[^/]+)/([^/]+)\.csproj#\1/bin/Debug/\2.dll#')
# one runner process per test assembly: the forms' assemblies share static state (the client's SdlDB and SdlCache)
total=0; failed=0; errors=0; skipped=0
for dll in $dlls; do
  out=$(mktemp)
  timeout 900 xvfb-run -a mono "$runner" "$dll" -noshadow -parallel none 2>&1 | tee "$out"
  line=$(grep -E "Total: +[0-9]+, Errors: +[0-9]+, Failed: +[0-9]+, Skipped: +[0-9]+" "$out" | tail -1)
  if [ -z "$line" ]; then errors=$((errors + 1)); echo "no summary from $dll"; continue; fi
  read -r t e f s < <(echo "$line" | sed -E 's/.*Total: +([0-9]+), Errors: +([0-9]+), Failed: +([0-9]+), Skipped: +([0-9]+).*/\1 \2 \3 \4/')
  total=$((total + t)); errors=$((errors + e)); failed=$((failed + f)); skipped=$((skipped + s))
done
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ "$total" -gt 0 ] && [ "$failed" -eq 0 ] && [ "$errors" -eq 0 ]
