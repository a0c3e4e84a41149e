#!/bin/bash
# Stand-in for the shift-closing printer: a CUPS queue "Fechamento" that prints to a file
# (/tmp/cups-fechamento/fechamento.prn), so the printing code runs and leaves its job to be read.
set -e
if ! command -v cupsd > /dev/null; then
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq --no-install-recommends cups-daemon cups-client > /dev/null
fi
grep -q '^FileDevice Yes' /etc/cups/cups-files.conf || echo "FileDevice Yes" >> /etc/cups/cups-files.conf
mkdir -p /tmp/cups-fechamento; chmod 777 /tmp/cups-fechamento
pgrep -x cupsd > /dev/null || /usr/sbin/cupsd
for i in $(seq 1 40); do lpstat -r 2> /dev/null | grep -q 'is running' && break; sleep 0.25; done
lpstat -p Fechamento > /dev/null 2>&1 || lpadmin -p Fechamento -E -v file:///tmp/cups-fechamento/fechamento.prn
echo "CUPS file printer Fechamento up"
