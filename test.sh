#!/usr/bin/env bash
# Installs what is missing, builds the solution, starts the stand-ins the tests need,
# runs the xunit tests under Mono and stops what it started.
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
need=()
command -v mono >/dev/null || need+=(mono-complete)
command -v mono-service >/dev/null || need+=(mono-complete)
[ -x /usr/lib/postgresql/15/bin/initdb ] || need+=(postgresql)
command -v xvfb-run >/dev/null || need+=(xvfb xauth)
if [ ${#need[@]} -gt 0 ]; then
  [ -n "${APT_UPDATED:-}" ] || apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi
export MONO_IOMAP=all
dotnet build BackEnd.sln -nologo -v:q
started=()
stop_all() { for s in "${started[@]}"; do bash "$s" || true; done; }
trap stop_all EXIT
for s in stubs/*/start.sh; do
  [ -f "$s" ] || continue
  bash "$s"
  started+=("$(dirname "$s")/stop.sh")
done
dotnet test tests/BackEnd.Tests/BackEnd.Tests.csproj --no-build -nologo
