#!/bin/bash
# Stand-in for the cloud broker of the WhatsApp agent: starts server.py on 127.0.0.1:18082 in the background
# and waits until it answers.
exec bash "$(dirname "$0")/../http-stub.sh" start "$(cd "$(dirname "$0")" && pwd)" /tmp/broker-stub 18082 "Broker"
