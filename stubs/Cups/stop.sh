#!/bin/bash
# Stops the CUPS daemon that start.sh started for the printer stand-in (none if it found one running).
PID=/tmp/cups-standin.pid
if [ -f $PID ]; then
  pid=$(cat $PID); [ "$(cat /proc/$pid/comm 2> /dev/null)" = cupsd ] && kill "$pid"
  rm -f $PID
fi
exit 0
