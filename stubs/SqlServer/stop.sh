#!/bin/bash
# Stand-in for SQL Server in this project's tests and runs: stops the TDS stand-in and its private
# PostgreSQL cluster started by start.sh.
HERE="$(cd "$(dirname "$0")" && pwd)"
PGDATA=${SQLSTANDIN_PGDATA:-/tmp/sqlstandin-pg}
RUN=${SQLSTANDIN_RUN:-/tmp/sqlstandin}
if [ -f "$RUN/sqlserver.pid" ]; then
  pid=$(cat "$RUN/sqlserver.pid")
  kill "$pid" 2> /dev/null && for i in $(seq 1 20); do kill -0 "$pid" 2> /dev/null || break; sleep 0.25; done
  kill -9 "$pid" 2> /dev/null; rm -f "$RUN/sqlserver.pid"
fi
if [ -f "$PGDATA/PG_VERSION" ]; then
  cmd="/usr/lib/postgresql/15/bin/pg_ctl -D '$PGDATA' -m fast -w stop"
  if [ "$(id -u)" = 0 ]; then su postgres -s /bin/bash -c "$cmd"; else bash -c "$cmd"; fi > /dev/null 2>&1
fi
exit 0
