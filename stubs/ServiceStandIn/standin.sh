# standin.sh: start/stop the ServiceStandIn, a stand-in for the Facebook and Google/YouTube services,
# for local runs and tests only. Source it from bash, then call standin_start / standin_stop.
# Env: STANDIN_HOME (default ~/.cache/standin: local CA, build, pid, log, store), STANDIN_PORT (default 18080),
# STANDIN_STORE, STANDIN_LOG. The CA key and cert live only in STANDIN_HOME and are never committed.

_standin_src="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"

standin_start() {
    local home="${STANDIN_HOME:-$HOME/.cache/standin}" port="${STANDIN_PORT:-18080}" i
    standin_stop
    if (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then echo "standin: port $port already in use" >&2; return 1; fi
    mkdir -p "$home" || return 1
    if [ ! -f "$home/ca.crt" ] || [ ! -f "$home/ca.key" ]; then   # unique CN: one Mono store, many homes
        (umask 077 && openssl req -x509 -newkey rsa:2048 -nodes -sha256 -days 3650 \
            -subj "/CN=ServiceStandIn local test CA $(date +%s)-$RANDOM" -keyout "$home/ca.key" -out "$home/ca.crt" \
            -addext "basicConstraints=critical,CA:true" -addext "keyUsage=critical,keyCertSign,cRLSign") \
            >/dev/null 2>&1 || { echo "standin: could not create CA in $home" >&2; return 1; }
    fi
    # cert-sync --user makes Mono's user store equal to the bundle it is given, so hand it the certs already
    # trusted there plus ours: this adds our CA without evicting anyone else's.
    if command -v cert-sync >/dev/null; then
        local f mono="${XDG_CONFIG_HOME:-$HOME/.config}/.mono"
        { for f in "$mono"/new-certs/Trust/*; do [ -f "$f" ] && openssl x509 -in "$f"; done
          for f in "$mono"/certs/Trust/*.cer; do [ -f "$f" ] && openssl x509 -inform DER -in "$f"; done
          cat "$home/ca.crt"; } >"$home/trust-bundle.pem" 2>/dev/null
        cert-sync --quiet --user "$home/trust-bundle.pem" >/dev/null 2>&1
    fi
    dotnet build -c Release -o "$home/bin" "$_standin_src/ServiceStandIn.csproj" -nologo -v q >"$home/build.log" 2>&1 \
        || { echo "standin: build failed, see $home/build.log" >&2; return 1; }
    export STANDIN_STORE="${STANDIN_STORE:-$home/store}" STANDIN_LOG="${STANDIN_LOG:-$home/standin.log}"
    STANDIN_CA_CRT="$home/ca.crt" STANDIN_CA_KEY="$home/ca.key" \
        dotnet "$home/bin/ServiceStandIn.dll" "$port" >"$home/console.log" 2>&1 &
    echo $! >"$home/standin.pid"
    for i in $(seq 100); do
        kill -0 "$(cat "$home/standin.pid")" 2>/dev/null \
            || { echo "standin: exited at start, see $home/console.log" >&2; return 1; }
        if (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
            export http_proxy="http://127.0.0.1:$port" https_proxy="http://127.0.0.1:$port"
            return 0
        fi
        sleep 0.2
    done
    echo "standin: port $port not ready after 20 s" >&2
    standin_stop
    return 1
}

standin_stop() {
    local pidfile="${STANDIN_HOME:-$HOME/.cache/standin}/standin.pid" pid i
    [ -f "$pidfile" ] || return 0
    pid="$(cat "$pidfile")"
    grep -qs ServiceStandIn "/proc/$pid/cmdline" && kill "$pid" 2>/dev/null   # never a reused, unrelated pid
    for i in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
    rm -f "$pidfile"
    unset http_proxy https_proxy
}
