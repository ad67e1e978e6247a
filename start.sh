#!/usr/bin/env bash
# Starts the app as its users start it: installs what it needs (install.sh), starts PostgreSQL and the backend
# stand-in, then the launcher stand-in, which starts MainActivity and shows the screen on this console.
set -euo pipefail
cd "$(dirname "$0")"
bash install.sh
bash stubs/WebService1453/start.sh
dotnet build stubs/Launcher/Launcher.csproj -v q -nologo >/dev/null
export RENDAREN_DATA="${RENDAREN_DATA:-$PWD/var/data}" RENDAREN_STORAGE="${RENDAREN_STORAGE:-$PWD/var/storage}"
exec mono stubs/Launcher/bin/Debug/net48/RendaRen.Launcher.exe "$@"
