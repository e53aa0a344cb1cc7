#!/usr/bin/env bash
# Builds every part, starts the programs (start.sh), runs the tests and stops the programs again;
# ends with "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
bash start.sh || exit 1
trap 'bash start.sh stop' EXIT
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
out=$(mktemp)
# The tests of System.Web controls run on their own (see TemplateTests).
for run in "-notrait Run=System.Web" "-trait Run=System.Web"; do
    mono "$runner" tests/bin/Debug/net48/Peldadex.Tests.dll -noshadow -parallel none $run 2>&1 | tee -a "$out"
done
total=$(grep -oE 'Total: [0-9]+' "$out" | grep -oE '[0-9]+' | awk '{s+=$1} END {print s+0}')
failed=$(grep -oE '(Errors|Failed): [0-9]+' "$out" | grep -oE '[0-9]+' | awk '{s+=$1} END {print s+0}')
[ "$(grep -c 'Total: ' "$out")" -eq 2 ] || { echo "$total passed, 1 failed"; exit 1; }
echo "$((total - failed)) passed, $failed failed"
[ "$failed" -eq 0 ]
