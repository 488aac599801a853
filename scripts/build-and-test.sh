#!/usr/bin/env bash
# Builds the whole solution and runs every test under Mono; ends with one line "N passed, N failed".
set -u
root=$(cd "$(dirname "$0")/.." && pwd)
cd "$root"
export MONO_IOMAP=all
dotnet build Suite.sln -c Debug -nologo -v q -clp:ErrorsOnly || { echo "build failed"; exit 1; }
[ -x scripts/start-db.sh ] && { scripts/start-db.sh || { echo "database start failed"; exit 1; }; }
pkgs=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$pkgs/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
out=$(mktemp)
xvfb-run -a mono "$runner" tests/Suite.Tests/bin/Debug/Suite.Tests.dll -noshadow -parallel none 2>&1 | tee "$out"
summary=$(grep -E "Total: [0-9]+" "$out" | tail -1)
total=$(echo "$summary" | sed -E 's/.*Total: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
[ -n "$total" ] || { total=0; failed=0; errors=1; skipped=0; }
passed=$((total - failed - skipped))
echo "$passed passed, $((failed + errors)) failed"
[ "$total" -gt 0 ] && [ "$failed" -eq 0 ] && [ "$errors" -eq 0 ]
