#!/usr/bin/env bash
# Installs what is needed, builds, and runs the tests against the service stand-in.
source "$(dirname "$0")/setup.sh"
xvfb dotnet test tests/RalleNo.Tests --no-build
