#!/usr/bin/env bash
# Services the end-to-end Spark tests (tests/Spark.Jobs.Tests) need, made ready on this machine (run as root;
# safe to run again):
#  - azurite (npm), the blob storage behind the Spark stand-in's SAS addresses, listening on 127.0.0.1:10000;
#  - a self-signed certificate for 127.0.0.1 in $IXTATIX_CI_DIR (spark.crt/spark.key), trusted system-wide so
#    the client's HttpWebRequest accepts the stand-in stubs/SparkServer (the tests start that server themselves).
# Needs only the .NET SDK, node/npm and Debian's apt. Prints one line per step; exits non-zero when a step fails.
set -euo pipefail
DIR="${IXTATIX_CI_DIR:-/tmp/ixtatix-ci}"
AZURITE_VERSION=3.37.0
TRUSTED=/usr/local/share/ca-certificates/ixtatix-spark-stand-in.crt
mkdir -p "$DIR"

# Debian tools the steps below use, when this machine lacks them.
if ! command -v openssl >/dev/null || ! command -v update-ca-certificates >/dev/null; then
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq openssl ca-certificates >/dev/null
fi

# azurite
if ! command -v azurite-blob >/dev/null; then
    npm install -g --no-audit --no-fund "azurite@$AZURITE_VERSION" >"$DIR/npm-install.log" 2>&1 \
        || { echo "services: npm install azurite@$AZURITE_VERSION failed:" >&2; cat "$DIR/npm-install.log" >&2; exit 1; }
fi
echo "services: azurite $(azurite-blob --version 2>/dev/null || echo '?') at $(command -v azurite-blob)"

# certificate for 127.0.0.1, renewed when missing or expiring within a day
if [ ! -s "$DIR/spark.crt" ] || [ ! -s "$DIR/spark.key" ] || ! openssl x509 -checkend 86400 -noout -in "$DIR/spark.crt" >/dev/null; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 30 -keyout "$DIR/spark.key" -out "$DIR/spark.crt" \
        -subj "/CN=127.0.0.1" -addext "subjectAltName=IP:127.0.0.1,DNS:localhost" 2>/dev/null
fi
if ! cmp -s "$DIR/spark.crt" "$TRUSTED"; then
    mkdir -p "$(dirname "$TRUSTED")" && cp "$DIR/spark.crt" "$TRUSTED"
    update-ca-certificates >/dev/null 2>&1 || update-ca-certificates
fi
echo "services: certificate $DIR/spark.crt (key $DIR/spark.key) trusted as $TRUSTED"

# azurite blob service on 127.0.0.1:10000, in memory, in the background
answers() { (exec 3<>/dev/tcp/127.0.0.1/10000) 2>/dev/null; }
if ! answers; then
    (cd "$DIR" && nohup setsid bash -c 'echo $$ >azurite.pid; exec azurite-blob --blobHost 127.0.0.1 --blobPort 10000 \
        --skipApiVersionCheck --inMemoryPersistence' >"$DIR/azurite.log" 2>&1 </dev/null &)
    for _ in $(seq 1 120); do answers && break; sleep 0.5; done
    answers || { echo "services: azurite did not start, see $DIR/azurite.log:" >&2; cat "$DIR/azurite.log" >&2; exit 1; }
fi
echo "services: azurite blob service answers on 127.0.0.1:10000 (log $DIR/azurite.log)"
