#!/usr/bin/env bash
# Starts the installer with its ActiveSync stand-in: seeds the two ActiveSync registry keys in a
# Mono registry of its own and points CEAPPMGR.EXE at stubs/CeAppMgr. The ActiveSync folder and
# the folder that stands for the device are under $ACTIVESYNC_HOME (default: ./.activesync).
set -e
cd "$(dirname "$0")"
dotnet build obbeRo/obbeRo.csproj -v q -nologo >/dev/null
dotnet build stubs/CeAppMgr/CeAppMgr.csproj -v q -nologo >/dev/null
home=$(realpath -m "${ACTIVESYNC_HOME:-.activesync}")
export MONO_REGISTRY_PATH="$home/registry" MONO_IOMAP=all CEAPPMGR_DEVICE_DIR="$home/Device"
key() { mkdir -p "$MONO_REGISTRY_PATH/LocalMachine/$1"
        printf '<values>\n<value name="%s"\ntype="string">%s</value>\n</values>\n' "$2" "$3" > "$MONO_REGISTRY_PATH/LocalMachine/$1/values.xml"; }
key "software/microsoft/windows/currentversion/app paths/ceappmgr.exe" "" "$PWD/stubs/CeAppMgr/bin/Debug/net48/CEAPPMGR.exe"
key "software/microsoft/windows ce services" "InstalledDir" "$home/ActiveSync"
exec $( [ -z "$DISPLAY" ] && echo xvfb-run -a ) mono obbeRo/bin/Debug/net48/obbeRo.exe "$@"
