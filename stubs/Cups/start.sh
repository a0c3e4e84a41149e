#!/bin/bash
# Stand-in for the shift-closing printer: a CUPS queue "Fechamento" on the backend backend-pasta, which
# leaves each job's bytes in /var/tmp/cups-fechamento/job-<id>.prn (outside /tmp, as cupsd may be shared
# by runs with a private /tmp). Starts cupsd only when none runs, recording its pid for stop.sh.
set -e
HERE="$(cd "$(dirname "$0")" && pwd)"
DIR=/var/tmp/cups-fechamento
if ! command -v cupsd > /dev/null; then
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq --no-install-recommends cups-daemon cups-client > /dev/null
fi
install -m 0700 "$HERE/backend-pasta" /usr/lib/cups/backend/pasta
mkdir -p "$DIR"
if ! pgrep -x cupsd > /dev/null; then
  nohup /usr/sbin/cupsd -f > /dev/null 2>&1 < /dev/null &
  echo $! > /tmp/cups-standin.pid
fi
for i in $(seq 1 40); do lpstat -r 2> /dev/null | grep -q 'is running' && break; sleep 0.25; done
lpadmin -p Fechamento -E -v "pasta:$DIR"
echo "CUPS printer Fechamento up (jobs in $DIR)"
