#!/bin/bash
# Stand-in for the Evolution API: starts server.py on 127.0.0.1:18080 in the background
# and waits until it answers.
exec bash "$(dirname "$0")/../http-stub.sh" start "$(cd "$(dirname "$0")" && pwd)" /tmp/evolution-stub 18080 "Evolution"
