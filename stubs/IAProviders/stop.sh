#!/bin/bash
# Stand-in for the AI providers (Anthropic, OpenAI-compatible, Gemini): stops the server started by start.sh.
exec bash "$(dirname "$0")/../http-stub.sh" stop /tmp/iaproviders-stub
