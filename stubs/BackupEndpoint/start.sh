#!/bin/bash
# Stand-in for the backup monitoring endpoint: starts server.py on 127.0.0.1:18083 in the background
# (posts recorded in /tmp/backup-endpoint/posts.jsonl) and waits until it answers.
exec bash "$(dirname "$0")/../http-stub.sh" start "$(cd "$(dirname "$0")" && pwd)" /tmp/backup-endpoint 18083 "Backup endpoint"
