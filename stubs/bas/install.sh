#!/usr/bin/env bash
# Stand-in for what the server's installer does for TraitTool: builds the encoder stand-in
# (Encoder.java) into <home>/lib/basServerSystem.jar and records <home> in the registry as the
# server service's JVM option, in Mono's machine store ($MONO_REGISTRY_PATH, else
# /etc/mono/registry).
# Usage: install.sh [home]   (default: $HOME/bas)
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p "${1:-$HOME/bas}/lib"
home=$(cd "${1:-$HOME/bas}" && pwd)

classes=$(mktemp -d)
javac -d "$classes" "$here/Encoder.java"
jar cf "$home/lib/basServerSystem.jar" -C "$classes" .
rm -rf "$classes"

key="${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/system/controlset001/services/bas-as/parameters"
mkdir -p "$key"
printf '<values>\n<value name="JVM Option Number 11"\ntype="string">-Dbas.home=%s</value>\n</values>\n' "$home" > "$key/values.xml"
echo "Installed $home/lib/basServerSystem.jar"
