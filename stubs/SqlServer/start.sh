#!/bin/bash
# Stand-in for SQL Server in this project's tests and runs: creates (first time) and starts a private
# PostgreSQL 15 cluster as the postgres user (127.0.0.1:5433), then starts the TDS stand-in
# (mono SqlServer.exe, 127.0.0.1:1433) in the background and waits until it accepts logins.
# Settings: SQLSTANDIN_PORT, SQLSTANDIN_PGPORT, SQLSTANDIN_PGDATA, SQLSTANDIN_RUN (pid/log folder),
# SQLSTANDIN_DATABASES (catalogs created up front, default erp_teste), SQLSTANDIN_RESET=1 (drop them first).
set -e
HERE="$(cd "$(dirname "$0")" && pwd)"
PGBIN=/usr/lib/postgresql/15/bin
PGDATA=${SQLSTANDIN_PGDATA:-/tmp/sqlstandin-pg}
PGPORT=${SQLSTANDIN_PGPORT:-5433}
PORT=${SQLSTANDIN_PORT:-1433}
RUN=${SQLSTANDIN_RUN:-/tmp/sqlstandin}
EXE=${SQLSTANDIN_EXE:-$HERE/bin/Debug/net48/SqlServer.exe}
export SQLSTANDIN_PG="Host=127.0.0.1;Port=$PGPORT;Username=postgres;Max Auto Prepare=0"
aspg() { if [ "$(id -u)" = 0 ]; then su postgres -s /bin/bash -c "$1"; else bash -c "$1"; fi; }
mkdir -p "$RUN"
if [ -f "$RUN/sqlserver.pid" ] && kill -0 "$(cat "$RUN/sqlserver.pid")" 2> /dev/null; then echo "SQL Server stand-in already running (pid $(cat "$RUN/sqlserver.pid"))"; exit 0; fi
: > "$RUN/sqlserver.log"
if [ ! -f "$PGDATA/PG_VERSION" ]; then
  mkdir -p "$PGDATA"; [ "$(id -u)" = 0 ] && chown postgres "$PGDATA"
  aspg "$PGBIN/initdb -D '$PGDATA' -A trust -U postgres -E UTF8 --locale=C.UTF-8" > "$RUN/initdb.log"
fi
if ! aspg "$PGBIN/pg_ctl -D '$PGDATA' status" > /dev/null 2>&1; then
  aspg "$PGBIN/pg_ctl -D '$PGDATA' -l '$PGDATA/server.log' -w -t 60 -o '-h 127.0.0.1 -p $PGPORT -k /tmp -c max_connections=300' start" > /dev/null
fi
for db in ${SQLSTANDIN_DATABASES-erp_teste}; do
  [ "$SQLSTANDIN_RESET" = 1 ] && aspg "$PGBIN/psql -h 127.0.0.1 -p $PGPORT -U postgres -qc 'DROP DATABASE IF EXISTS \"${db,,}\" WITH (FORCE)'" > /dev/null
  mono "$EXE" --create "$db" >> "$RUN/sqlserver.log" 2>&1 || { echo "SQL Server stand-in could not create $db; see $RUN/sqlserver.log" >&2; exit 1; }
done
nohup mono "$EXE" --port "$PORT" >> "$RUN/sqlserver.log" 2>&1 < /dev/null &
echo $! > "$RUN/sqlserver.pid"
for i in $(seq 1 120); do
  if (exec 3<> /dev/tcp/127.0.0.1/$PORT) 2> /dev/null; then echo "SQL Server stand-in up on 127.0.0.1:$PORT (log $RUN/sqlserver.log)"; exit 0; fi
  kill -0 "$(cat "$RUN/sqlserver.pid")" 2> /dev/null || break
  sleep 0.5
done
echo "SQL Server stand-in did not start; see $RUN/sqlserver.log" >&2; exit 1
