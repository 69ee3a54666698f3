#!/usr/bin/env bash
# Builds the whole solution, then runs every xunit test assembly under tests/ with
# xunit.runner.console under Mono, inside Xvfb for the WinForms ones.
# Prints "N passed, N failed" and exits non-zero when the build or any test fails.
set -u
cd "$(dirname "$0")"
export MONO_IOMAP=all
# Off UTC, so a local/UTC mix-up in the code shows in the tests.
export TZ=America/New_York
dotnet build CaldaVan.slnx -nologo -v q || exit 1
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
passed=0; failed=0; rc=0
for dll in tests/*/bin/Debug/*.Tests.dll; do
  [ -f "$dll" ] || continue
  out=$(xvfb-run -a mono "$runner" "$dll" -noappdomain -parallel none 2>&1); r=$?
  echo "$out"
  line=$(echo "$out" | grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+" | tail -n 1)
  if [ -z "$line" ]; then rc=1; failed=$((failed + 1)); continue; fi
  total=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/')
  errors=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
  fails=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
  skipped=$(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
  passed=$((passed + total - fails - skipped))
  failed=$((failed + fails + errors))
  [ "$r" -eq 0 ] && [ "$fails" -eq 0 ] && [ "$errors" -eq 0 ] || rc=1
done
echo "$passed passed, $failed failed"
exit $rc
