#!/usr/bin/env bash
# Hosts the Ahsoka tests (tests/Ahsoka.Tests) need, made ready on this machine (run as root; safe to run again):
#  - a Linux target reached over SSH: Debian's openssh-server on 127.0.0.1 (own config, port of its choice) with a
#    test user and a key pair made here, and the stand-ins of the display's tools (stubs/SshTarget) for that user;
#  - an MQTT broker for the Iot service: Debian's mosquitto on 127.0.0.1 with TLS (a CA, a broker certificate for
#    127.0.0.1 and a client certificate/key made here).
# Writes what the tests read to $IXTATIX_CI_DIR/ahsoka.env (default /tmp/ixtatix-ci). Prints one line per step;
# exits non-zero when a step fails.
set -euo pipefail
DIR="${IXTATIX_CI_DIR:-/tmp/ixtatix-ci}"
HERE="$DIR/ahsoka"
ENV_FILE="$DIR/ahsoka.env"
USER_NAME=ahsokatest
mkdir -p "$HERE"
chmod 755 "$DIR" "$HERE"

# Debian packages; their own init scripts are kept from starting default daemons while installing.
if [ ! -x /usr/sbin/sshd ] || [ ! -x /usr/sbin/mosquitto ] || ! command -v openssl >/dev/null || ! command -v ssh-keygen >/dev/null; then
    policy=""
    if [ ! -e /usr/sbin/policy-rc.d ]; then
        printf '#!/bin/sh\nexit 101\n' >/usr/sbin/policy-rc.d && chmod +x /usr/sbin/policy-rc.d && policy=1
    fi
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq openssh-server openssh-client mosquitto openssl >"$HERE/apt.log" 2>&1 \
        || { echo "services-ahsoka: apt-get install failed:" >&2; cat "$HERE/apt.log" >&2; exit 1; }
    [ -n "$policy" ] && rm -f /usr/sbin/policy-rc.d
fi
echo "services-ahsoka: $(/usr/sbin/sshd -V 2>&1 | head -1 || true); $(/usr/sbin/mosquitto -h 2>/dev/null | head -1 || true)"

answers() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
free_port() { local p=$1; while answers "$p"; do p=$((p + 1)); done; echo "$p"; }
[ -s "$ENV_FILE" ] && . "$ENV_FILE"

# SSH target: user, key pair, host key, sshd on 127.0.0.1
id "$USER_NAME" >/dev/null 2>&1 || useradd -m -s /bin/bash "$USER_NAME"
usermod -p "*" "$USER_NAME"  # no password, but not locked (sshd refuses locked accounts)
HOME_DIR=$(getent passwd "$USER_NAME" | cut -d: -f6)
[ -s "$HERE/id_ed25519" ] || ssh-keygen -q -t ed25519 -N "" -C "$USER_NAME@ahsoka-tests" -f "$HERE/id_ed25519"
[ -s "$HERE/ssh_host_ed25519_key" ] || ssh-keygen -q -t ed25519 -N "" -f "$HERE/ssh_host_ed25519_key"
install -d -m 700 -o "$USER_NAME" -g "$USER_NAME" "$HOME_DIR/.ssh"
install -m 600 -o "$USER_NAME" -g "$USER_NAME" "$HERE/id_ed25519.pub" "$HOME_DIR/.ssh/authorized_keys"
# the display's own tools that Prep runs on the target: stand-ins (stubs/SshTarget) in the user's ~/bin, first on the
# PATH of its SSH commands (Debian's bash reads ~/.bashrc for them; this line stands before its interactive check)
install -d -o "$USER_NAME" -g "$USER_NAME" "$HOME_DIR/bin"
install -m 755 -o "$USER_NAME" -g "$USER_NAME" "$(dirname "$0")"/../stubs/SshTarget/* "$HOME_DIR/bin/"
if ! grep -qs '^export PATH="$HOME/bin:$PATH"' "$HOME_DIR/.bashrc"; then
    { echo 'export PATH="$HOME/bin:$PATH"'; cat "$HOME_DIR/.bashrc" 2>/dev/null || true; } >"$HERE/bashrc"
    install -m 644 -o "$USER_NAME" -g "$USER_NAME" "$HERE/bashrc" "$HOME_DIR/.bashrc"
fi
mkdir -p /run/sshd
if [ -z "${AHSOKA_SSH_PORT:-}" ] || ! answers "$AHSOKA_SSH_PORT"; then
    AHSOKA_SSH_PORT=$(free_port 22022)
    cat >"$HERE/sshd_config" <<EOF
Port $AHSOKA_SSH_PORT
ListenAddress 127.0.0.1
HostKey $HERE/ssh_host_ed25519_key
PidFile $HERE/sshd.pid
AllowUsers $USER_NAME
PubkeyAuthentication yes
PasswordAuthentication no
KbdInteractiveAuthentication no
UsePAM no
Subsystem sftp internal-sftp
EOF
    /usr/sbin/sshd -f "$HERE/sshd_config" -E "$HERE/sshd.log"
    for _ in $(seq 1 50); do answers "$AHSOKA_SSH_PORT" && break; sleep 0.2; done
    answers "$AHSOKA_SSH_PORT" || { echo "services-ahsoka: sshd did not start, see $HERE/sshd.log:" >&2; cat "$HERE/sshd.log" >&2; exit 1; }
fi
echo "services-ahsoka: sshd answers on 127.0.0.1:$AHSOKA_SSH_PORT (user $USER_NAME, key $HERE/id_ed25519)"

# MQTT broker: certificates, then mosquitto with TLS on 127.0.0.1
if [ ! -s "$HERE/mqtt-ca.pem" ] || ! openssl x509 -checkend 86400 -noout -in "$HERE/mqtt-broker.pem" >/dev/null 2>&1; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 30 -subj "/CN=Ahsoka test CA" \
        -keyout "$HERE/mqtt-ca.key" -out "$HERE/mqtt-ca.pem" 2>/dev/null
    for name in broker client; do
        cn=$([ $name = broker ] && echo 127.0.0.1 || echo ahsoka-client)
        openssl req -newkey rsa:2048 -nodes -subj "/CN=$cn" -keyout "$HERE/mqtt-$name.key" -out "$HERE/mqtt-$name.csr" 2>/dev/null
        printf 'subjectAltName=IP:127.0.0.1,DNS:localhost\n' >"$HERE/mqtt-$name.ext"
        openssl x509 -req -days 30 -in "$HERE/mqtt-$name.csr" -CA "$HERE/mqtt-ca.pem" -CAkey "$HERE/mqtt-ca.key" \
            -CAcreateserial -extfile "$HERE/mqtt-$name.ext" -out "$HERE/mqtt-$name.pem" 2>/dev/null
    done
    # the Iot service reads the client key as raw PKCS#8 bytes
    openssl pkcs8 -topk8 -nocrypt -in "$HERE/mqtt-client.key" -outform DER -out "$HERE/mqtt-client.pk8"
    chmod 644 "$HERE"/mqtt-*
fi
if [ -z "${AHSOKA_MQTT_PORT:-}" ] || ! answers "$AHSOKA_MQTT_PORT"; then
    AHSOKA_MQTT_PORT=$(free_port 28883)
    cat >"$HERE/mosquitto.conf" <<EOF
log_dest file $HERE/mosquitto.log
listener $AHSOKA_MQTT_PORT 127.0.0.1
cafile $HERE/mqtt-ca.pem
certfile $HERE/mqtt-broker.pem
keyfile $HERE/mqtt-broker.key
require_certificate true
allow_anonymous true
EOF
    touch "$HERE/mosquitto.log" && chmod 666 "$HERE/mosquitto.log"
    /usr/sbin/mosquitto -c "$HERE/mosquitto.conf" -d
    for _ in $(seq 1 50); do answers "$AHSOKA_MQTT_PORT" && break; sleep 0.2; done
    answers "$AHSOKA_MQTT_PORT" || { echo "services-ahsoka: mosquitto did not start, see $HERE/mosquitto.log:" >&2; cat "$HERE/mosquitto.log" >&2; exit 1; }
fi
echo "services-ahsoka: mosquitto (TLS) answers on 127.0.0.1:$AHSOKA_MQTT_PORT (CA $HERE/mqtt-ca.pem)"

cat >"$ENV_FILE" <<EOF
AHSOKA_SSH_PORT=$AHSOKA_SSH_PORT
AHSOKA_SSH_USER=$USER_NAME
AHSOKA_SSH_KEY=$HERE/id_ed25519
AHSOKA_SSH_HOME=$HOME_DIR
AHSOKA_MQTT_PORT=$AHSOKA_MQTT_PORT
AHSOKA_MQTT_CA=$HERE/mqtt-ca.pem
AHSOKA_MQTT_CERT=$HERE/mqtt-client.pem
AHSOKA_MQTT_KEY=$HERE/mqtt-client.pk8
EOF
echo "services-ahsoka: settings for the tests in $ENV_FILE"
