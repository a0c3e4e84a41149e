#!/bin/bash
# Stand-in for the AI providers (Anthropic, OpenAI-compatible, Gemini): starts server.py on 127.0.0.1:18081 in the background
# and waits until it answers.
exec bash "$(dirname "$0")/../http-stub.sh" start "$(cd "$(dirname "$0")" && pwd)" /tmp/iaproviders-stub 18081 "AI providers"
