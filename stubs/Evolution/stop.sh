#!/bin/bash
# Stand-in for the Evolution API: stops the server started by start.sh.
RUN=/tmp/evolution-stub
if [ -f "$RUN/server.pid" ]; then kill "$(cat "$RUN/server.pid")" 2> /dev/null; rm -f "$RUN/server.pid"; fi
exit 0
