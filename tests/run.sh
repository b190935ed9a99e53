#!/usr/bin/env bash
# Builds the tests as a self-contained Windows program and runs them under Wine, in a fresh
# WINEPREFIX, where Wine's crypt32, advapi32 and rsaenh are the CryptoAPI that the library calls.
set -uo pipefail
cd "$(dirname "$0")/.."
case "$(uname -m)" in aarch64|arm64) rid=win-arm64 ;; *) rid=win-x64 ;; esac
dotnet build tests/Security.Tests/Security.Tests.csproj -c Release -r "$rid" --nologo -v q || exit 1

export WINEPREFIX="$(mktemp -d)" WINEDEBUG=-all
# CoreCLR's double-mapped code pages break under Wine when the GC frees code.
export DOTNET_EnableWriteXorExecute=0
log="$WINEPREFIX/tests.log"
/usr/lib/wine/wine64 "tests/Security.Tests/bin/Release/net10.0/$rid/Security.Tests.exe" 2>&1 | tee "$log"
status=${PIPESTATUS[0]}
/usr/lib/wine/wineserver -k 2>/dev/null

# The runner's summary, as the plain closing line: "N passed, N failed, N skipped".
summary=$(grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*, Not Run: [0-9]*' "$log" | tail -n 1)
[ -n "$summary" ] || { echo "0 passed, 1 failed"; exit 1; }
read -r total errors failed skipped notrun <<< "$(echo "$summary" | tr -cd '0-9 ' | tr -s ' ')"
echo "$((total - errors - failed - skipped - notrun)) passed, $((failed + errors)) failed, $skipped skipped"
exit "$status"
