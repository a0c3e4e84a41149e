#!/bin/bash
# Stand-in for Azure Blob Storage: runs the blob service of the npm package azurite (a served emulator)
# on 127.0.0.1:10000 with its data under /tmp/azurite; installs azurite with npm when it is missing.
# The backup service reaches it when backup_configuracao.storage_account_key carries, after the key,
# ";BlobEndpoint=http://127.0.0.1:10000/<account>" (an explicit endpoint of the Azure connection string).
set -e
RUN=${AZURITE_RUN:-/tmp/azurite}; NPM=${AZURITE_NPM:-/tmp/azurite-npm}; PORT=10000
mkdir -p "$RUN/data"
if [ ! -x "$NPM/node_modules/.bin/azurite-blob" ]; then
  command -v npm > /dev/null || { apt-get update -qq; DEBIAN_FRONTEND=noninteractive apt-get install -y -qq nodejs npm > /dev/null; }
  npm install --no-audit --no-fund --prefix "$NPM" azurite@3.37.0 > "$RUN/npm.log" 2>&1
fi
if [ -f "$RUN/azurite.pid" ] && kill -0 "$(cat "$RUN/azurite.pid")" 2> /dev/null; then exit 0; fi
nohup "$NPM/node_modules/.bin/azurite-blob" --blobHost 127.0.0.1 --blobPort $PORT --location "$RUN/data" \
  --skipApiVersionCheck --loose > "$RUN/azurite.log" 2>&1 < /dev/null &
echo $! > "$RUN/azurite.pid"
for i in $(seq 1 60); do
  if (exec 3<> /dev/tcp/127.0.0.1/$PORT) 2> /dev/null; then echo "Azurite blob up on 127.0.0.1:$PORT"; exit 0; fi
  kill -0 "$(cat "$RUN/azurite.pid")" 2> /dev/null || break
  sleep 0.5
done
echo "Azurite did not start; see $RUN/azurite.log" >&2; exit 1
