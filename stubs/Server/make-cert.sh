#!/usr/bin/env bash
# Makes the server stand-in's self-signed certificate for 127.0.0.1 in <dir> (only the first
# time: cert.pem, key.pem and cert.pfx, whose password is "x") and has Mono trust it for this
# user, so the handheld program's HTTPS requests to the stand-in pass the normal checks.
set -e
dir="${1:?usage: make-cert.sh <dir>}"
mkdir -p "$dir"
if [ ! -f "$dir/cert.pfx" ]; then
	# A subject of its own, so that certificates made in other folders don't share a name (and a
	# trust-store file) with this one.
	openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=127.0.0.1/O=server stand-in $(date +%s%N)" \
		-addext "subjectAltName=IP:127.0.0.1" -keyout "$dir/key.pem" -out "$dir/cert.pem" 2>/dev/null
	# Mono's TLS (btls) reads PKCS#12 files only with the legacy algorithms.
	openssl pkcs12 -export -in "$dir/cert.pem" -inkey "$dir/key.pem" -out "$dir/cert.pfx" -passout pass:x \
		-keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1
fi
# Mono's btls trust store for this user: PEM files named by subject hash. (cert-sync would make
# the store hold this certificate alone.)
trust="$HOME/.config/.mono/new-certs/Trust"
mkdir -p "$trust"
cp "$dir/cert.pem" "$trust/$(openssl x509 -subject_hash -noout -in "$dir/cert.pem").0"
