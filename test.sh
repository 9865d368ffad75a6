#!/usr/bin/env bash
# Builds the solution and runs the tests under Mono with the xunit console runner;
# ends with the runner's totals as the line "N passed, N failed".
cd "$(dirname "$0")"
dotnet build Enterprise.sln -nologo -v q -m -clp:ErrorsOnly || { echo "0 passed, 1 failed"; exit 1; }
bash start.sh --layout
PKGS=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
RUNNER="$PKGS/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
export MONO_IOMAP=all
# WinForms controls (FarPoint, DevExpress replacements) need a display: use Xvfb when there is none.
XVFB=""
[ -z "$DISPLAY" ] && command -v xvfb-run >/dev/null 2>&1 && XVFB="xvfb-run -a"
LOG=$(mktemp)
timeout 900 $XVFB mono "$RUNNER" "$PWD/tests/Enterprise.Tests/bin/Debug/net48/Enterprise.Tests.dll" -noshadow -parallel none > "$LOG" 2>&1 &
# Mono may keep the runner alive after its summary (a worker a test's code leaves in one of its domains): give it a
# minute once the summary is out, then end it.
WAITED=0
while kill -0 $! 2>/dev/null; do
  grep -q "=== TEST EXECUTION SUMMARY ===" "$LOG" && WAITED=$((WAITED + 1))
  [ "$WAITED" -gt 30 ] && pkill -f "xunit.console.exe $PWD/tests/Enterprise.Tests" && break
  sleep 2
done
wait
cat "$LOG"
SUMMARY=$(grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+" "$LOG" | tail -1)
TOTAL=$(echo "$SUMMARY" | sed -E 's/.*Total: ([0-9]+).*/\1/')
ERRORS=$(echo "$SUMMARY" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
FAILED=$(echo "$SUMMARY" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
SKIPPED=$(echo "$SUMMARY" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
rm -f "$LOG"
if [ -z "$SUMMARY" ]; then echo "0 passed, 1 failed"; exit 1; fi
FAILED=$((FAILED + ERRORS))
echo "$((TOTAL - FAILED - SKIPPED)) passed, $FAILED failed"
[ "$FAILED" -eq 0 ] && [ "$TOTAL" -gt 0 ]
