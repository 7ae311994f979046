#!/usr/bin/env bash
# Makes the self-signed localhost certificate of the NGPCollectInfoService stand-in (cert.pem and
# key.pem beside this script, once) and has Mono trust it: machine-wide as root, else for this user.
set -e
cd "$(dirname "$0")"
if [ ! -f cert.pem ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -keyout key.pem -out cert.pem \
    -subj "/CN=localhost/OU=NGPCollectInfoService $(openssl rand -hex 4)" -addext "subjectAltName=DNS:localhost,IP:127.0.0.1" 2>/dev/null
fi
if [ "$(id -u)" = 0 ]; then cert-sync cert.pem; else cert-sync --user cert.pem; fi
