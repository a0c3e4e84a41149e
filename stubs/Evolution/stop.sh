#!/bin/bash
# Stand-in for the Evolution API: stops the server started by start.sh.
exec bash "$(dirname "$0")/../http-stub.sh" stop /tmp/evolution-stub
