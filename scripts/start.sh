#!/usr/bin/env bash
# Installs what is needed, builds, and starts the program with the service stand-in.
source "$(dirname "$0")/setup.sh"
xvfb mono src/bin/Debug/net48/RalleNo.exe
