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
[ -f /usr/share/i18n/locales/pt_BR ] || need+=(locales)
if [ ${#need[@]} -gt 0 ]; then
  [ -n "${APT_UPDATED:-}" ] || apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi
export MONO_IOMAP=all
# pt-BR as a system locale too: Mono takes its console's character set from it.
locale -a | grep -qx pt_BR.utf8 || localedef -i pt_BR -c -f UTF-8 pt_BR.UTF-8
dotnet build BackEnd.sln -nologo -v:q
# A fresh private PostgreSQL cluster for each run, so every database starts from the schema.
export SQLSTANDIN_PGDATA=$(mktemp -d /tmp/backend-test-pg.XXXXXX)
started=()
stop_all() { for s in "${started[@]}"; do bash "$s" || true; done; rm -rf "$SQLSTANDIN_PGDATA"; }
trap stop_all EXIT
for s in stubs/*/start.sh; do
  [ -f "$s" ] || continue
  bash "$s"
  started+=("$(dirname "$s")/stop.sh")
done
# The programs are written for the pt-BR culture (dates day-first, decimal comma): the tests run in it.
unset LC_ALL; export LANG=pt_BR.UTF-8
# The WinForms parts (migration tool, print preview) need a display: Xvfb gives one.
xvfb-run -a dotnet test tests/BackEnd.Tests/BackEnd.Tests.csproj --no-build -nologo
