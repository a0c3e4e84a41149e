#!/bin/bash
# Stand-in for Azure Blob Storage: stops the azurite blob service started by start.sh.
RUN=${AZURITE_RUN:-/tmp/azurite}
if [ -f "$RUN/azurite.pid" ]; then kill "$(cat "$RUN/azurite.pid")" 2> /dev/null; rm -f "$RUN/azurite.pid"; fi
exit 0
