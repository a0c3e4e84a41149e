#!/bin/bash
# Stand-in for the backup monitoring endpoint: stops the server started by start.sh.
RUN=/tmp/backup-endpoint
if [ -f "$RUN/server.pid" ]; then kill "$(cat "$RUN/server.pid")" 2> /dev/null; rm -f "$RUN/server.pid"; fi
exit 0
