#!/usr/bin/env bash
# Installs what the app and its tests need on a clean machine, where missing: Debian's mono-devel, postgresql,
# libgdiplus, and curl, which the backend's start script uses. ./start.sh and ./test.sh run it first.
set -euo pipefail
need=()
command -v mono >/dev/null || need+=(mono-devel)
command -v pg_ctlcluster >/dev/null || need+=(postgresql)
ls /usr/lib/libgdiplus.so* >/dev/null 2>&1 || need+=(libgdiplus)
command -v curl >/dev/null || need+=(curl)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi
