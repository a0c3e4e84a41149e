#!/bin/bash
# Stand-in for the cloud broker of the WhatsApp agent: stops the server started by start.sh.
exec bash "$(dirname "$0")/../http-stub.sh" stop /tmp/broker-stub
