# Sourced by test.sh and start.sh: installs what the build and the runs need (Mono, Xvfb, OpenSSL),
# builds everything, then starts the service stand-in, which exports http_proxy pointing at itself.
# The build comes first, so that NuGet's restore does not go through the stand-in.
set -euo pipefail
cd "$(dirname "${BASH_SOURCE[0]}")/.."
need=""
for package in mono-complete ca-certificates-mono xvfb xauth openssl; do
    dpkg -s "$package" >/dev/null 2>&1 || need="$need $package"
done
if [ -n "$need" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
dotnet build tests/RalleNo.Tests -nologo -v q
source stubs/ServiceStandIn/standin.sh
standin_start
trap standin_stop EXIT
# Windows Forms runs on a virtual display where there is none.
xvfb() {
    if [ -n "${DISPLAY:-}" ]; then "$@"; else xvfb-run -a -s "-screen 0 1024x768x24" "$@"; fi
}
