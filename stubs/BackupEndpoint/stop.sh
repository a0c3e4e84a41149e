#!/bin/bash
# Stand-in for the backup monitoring endpoint: stops the server started by start.sh.
exec bash "$(dirname "$0")/../http-stub.sh" stop /tmp/backup-endpoint
