#!/bin/bash
# Stops the CUPS daemon that start.sh started for the file printer stand-in.
pkill -x cupsd 2> /dev/null || true
