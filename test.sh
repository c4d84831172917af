#!/usr/bin/env bash
# Builds everything and runs the tests under Mono and Xvfb.
set -e
cd "$(dirname "$0")"
dotnet build all.slnx -nologo -v q
bash stubs/Server/make-cert.sh .run/cert
export MONO_IOMAP=all MONO_REGISTRY_PATH="$(mktemp -d)" SERVER_CERT="$PWD/.run/cert/cert.pfx"
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll -noshadow "$@"
