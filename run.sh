#!/usr/bin/env bash
# Build, test and example commands of the SelbeZa library (see README.md).
#   bash run.sh test      install what is missing, build, run the xunit tests under Xvfb
#   bash run.sh example   build, start the update-server stand-in and the example program
set -euo pipefail
cd "$(dirname "$0")"

NUGET_DIR=${NUGET_PACKAGES:-$HOME/.nuget/packages}
XUNIT_CONSOLE=$NUGET_DIR/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
SERVER_PID=

install_missing() {
    if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! dpkg -s fonts-vlgothic >/dev/null 2>&1; then
        apt-get update
        DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel xvfb xauth libgdiplus fonts-vlgothic
    fi
}

build() {
    dotnet build tests/SelbeZa.Tests/SelbeZa.Tests.csproj -nologo -v q
    dotnet build example/SelbeZa.Example.csproj -nologo -v q
}

# The update-server stand-in on a free loopback port; http_proxy points the version dialog at it.
# Its certificate for tools.example is signed by a CA made for this run, which Mono trusts through
# a certificate store under XDG_CONFIG_HOME (the registry stays under HOME).
start_update_server() {
    local port tls
    tls=$(mktemp -d)
    port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
    openssl req -x509 -newkey rsa:2048 -nodes -days 2 -subj "/CN=update server stand-in CA" -keyout "$tls/ca.key" -out "$tls/ca.pem" 2>/dev/null
    openssl req -newkey rsa:2048 -nodes -subj "/CN=tools.example" -keyout "$tls/server.key" -out "$tls/server.csr" 2>/dev/null
    openssl x509 -req -days 2 -in "$tls/server.csr" -CA "$tls/ca.pem" -CAkey "$tls/ca.key" -CAcreateserial -out "$tls/server.pem" \
        -extfile <(echo "subjectAltName=DNS:tools.example") 2>/dev/null
    export XDG_CONFIG_HOME=$tls/config
    cert-sync --user --quiet "$tls/ca.pem" >/dev/null
    python3 stubs/update_server.py "$port" stubs/update_data "$tls/server.pem" "$tls/server.key" 2>/dev/null &
    SERVER_PID=$!
    trap 'kill $SERVER_PID 2>/dev/null || true; rm -rf "'"$tls"'"' EXIT
    export http_proxy=http://127.0.0.1:$port
    for _ in $(seq 50); do
        python3 -c "import socket; socket.create_connection(('127.0.0.1', $port), 1)" 2>/dev/null && return
        sleep 0.1
    done
    echo "update server stand-in did not start" >&2
    exit 1
}

run_tests() {
    local test_home out rc
    test_home=$(mktemp -d)     # Mono keeps its emulated registry under $HOME/.mono
    out=$test_home/xunit.out
    set +e
    HOME=$test_home xvfb-run -a mono "$XUNIT_CONSOLE" tests/SelbeZa.Tests/bin/Debug/net48/SelbeZa.Tests.dll 2>&1 | tee "$out"
    rc=${PIPESTATUS[0]}
    set -e
    grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' "$out" | tail -n 1 |
        awk -F'[:,] *' '{ printf "xunit: %d passed, %d failed, %d skipped\n", $2 - $4 - $6 - $8, $4 + $6, $8 }'
    rm -rf "$test_home"
    return "$rc"
}

run_example() {
    local exe=example/bin/Debug/net48/SelbeZa.Example.exe
    if [ -n "${DISPLAY:-}" ]; then
        mono "$exe"
    else
        xvfb-run -a mono "$exe"
    fi
}

case "${1:-}" in
    test) install_missing; build; start_update_server; run_tests ;;
    example) install_missing; build; start_update_server; run_example ;;
    *) echo "usage: bash run.sh test|example" >&2; exit 2 ;;
esac
