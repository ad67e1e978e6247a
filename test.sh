#!/usr/bin/env bash
# Builds the solution and runs all the tests, on a clean checkout too: installs what it needs (Debian's
# mono-devel, postgresql, libgdiplus), starts PostgreSQL and the backend stand-in.
set -euo pipefail
cd "$(dirname "$0")"
need=()
command -v mono >/dev/null || need+=(mono-devel)
command -v pg_ctlcluster >/dev/null || need+=(postgresql)
ls /usr/lib/libgdiplus.so* >/dev/null 2>&1 || need+=(libgdiplus)
command -v curl >/dev/null || need+=(curl)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi
bash stubs/WebService1453/start.sh
dotnet build RendaRen.slnx -v q -nologo
dotnet test tests/RendaRen.Tests/RendaRen.Tests.csproj --no-build -nologo "$@"
