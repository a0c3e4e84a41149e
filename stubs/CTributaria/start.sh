#!/bin/bash
# Stand-in for the CTributária API: starts server.py on 127.0.0.1:18084 in the background
# (products recorded in /tmp/ctributaria-stub/produtos.jsonl) and waits until it answers.
exec bash "$(dirname "$0")/../http-stub.sh" start "$(cd "$(dirname "$0")" && pwd)" /tmp/ctributaria-stub 18084 "CTributária"
