#!/bin/bash
# Stand-in for the CTributária API: starts server.py on 127.0.0.1:18084 in the background
# (products recorded in /tmp/ctributaria-stub/produtos.jsonl) and waits until it answers.
HERE="$(cd "$(dirname "$0")" && pwd)"; RUN=/tmp/ctributaria-stub; PORT=18084
mkdir -p "$RUN"
if [ -f "$RUN/server.pid" ] && kill -0 "$(cat "$RUN/server.pid")" 2> /dev/null; then exit 0; fi
nohup python3 "$HERE/server.py" > "$RUN/server.log" 2>&1 < /dev/null &
echo $! > "$RUN/server.pid"
for i in $(seq 1 40); do
  if (exec 3<> /dev/tcp/127.0.0.1/$PORT) 2> /dev/null; then echo "CTributária stand-in up on 127.0.0.1:$PORT"; exit 0; fi
  sleep 0.25
done
echo "CTributária stand-in did not start; see $RUN/server.log" >&2; exit 1
