#!/bin/bash
# Shared by the small HTTP stand-ins (stubs/<Name>/server.py):
#   http-stub.sh start <dir> <run folder> <port> <label>   starts server.py in the background and waits until it answers
#   http-stub.sh stop <run folder>                          stops it
cmd=$1; if [ "$cmd" = stop ]; then
  RUN=$2; if [ -f "$RUN/server.pid" ]; then kill "$(cat "$RUN/server.pid")" 2> /dev/null; rm -f "$RUN/server.pid"; fi; exit 0
fi
HERE=$2; RUN=$3; PORT=$4; LABEL=$5
mkdir -p "$RUN"
if [ -f "$RUN/server.pid" ] && kill -0 "$(cat "$RUN/server.pid")" 2> /dev/null; then exit 0; fi
nohup python3 "$HERE/server.py" > "$RUN/server.log" 2>&1 < /dev/null &
echo $! > "$RUN/server.pid"
for i in $(seq 1 40); do
  if (exec 3<> /dev/tcp/127.0.0.1/$PORT) 2> /dev/null; then echo "$LABEL stand-in up on 127.0.0.1:$PORT"; exit 0; fi
  sleep 0.25
done
echo "$LABEL stand-in did not start; see $RUN/server.log" >&2; exit 1
