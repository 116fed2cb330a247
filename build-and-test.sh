#!/usr/bin/env bash
# Installs what is missing (Mono and Xvfb from Debian's packages), builds every project of the
# solution and runs every test assembly under Mono with the xunit console runner.
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v xauth >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends mono-complete xvfb xauth
fi

dotnet build QUAREVIA.sln -c Release -nologo -v minimal

runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
log=$(mktemp)
status=0
# Each assembly runs in a process of its own: Mono's Windows Forms takes one UI thread's worth of
# tests at a time.
for tests in tests/*/bin/Release/net48/*.Tests.dll; do
    xvfb-run -a mono "$runner" "$tests" -noappdomain 2>&1 | tee -a "$log" || status=1
done
# One closing line for the whole run: the runner prints a Total line per assembly.
awk -F'[:,] *' '/Total: *[0-9]+, Errors:/ { for (i = 1; i < NF; i++) { if ($i ~ /Total$/) t += $(i+1); if ($i ~ /Errors$|Failed$/) f += $(i+1); if ($i ~ /Skipped$/) s += $(i+1) } }
    END { printf "%d passed, %d failed, %d skipped\n", t - f - s, f, s }' "$log"
rm -f "$log"
exit $status
