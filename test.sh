#!/usr/bin/env bash
# Builds the solution and runs all the tests, on a clean checkout too: installs what it needs (install.sh),
# starts PostgreSQL and the backend stand-in.
set -euo pipefail
cd "$(dirname "$0")"
bash install.sh
bash stubs/WebService1453/start.sh
dotnet build RendaRen.slnx -v q -nologo
dotnet test tests/RendaRen.Tests/RendaRen.Tests.csproj --no-build -nologo "$@"
