#!/usr/bin/env bash
# Stand-in for the app's SOAP backend WebService1453 (SQL Server + mailer), run on PostgreSQL: starts it all.
# Idempotent; run as root (Debian, PostgreSQL from apt). Starts the PostgreSQL cluster if it is down, creates
# role and database rendaren (schema.sql + data.sql from RendaRen/db when the tables are missing), builds
# the server and starts it in the background (log: var/ws.log) unless something answers on the port already,
# then waits until it answers. Env (defaults): RENDAREN_WS_PORT=8053,
# RENDAREN_DB="Host=localhost;Port=<cluster port>;Database=rendaren;Username=rendaren;Password=rendaren",
# RENDAREN_OUTBOX=<repo>/var/outbox.
set -euo pipefail
here=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
root=$(cd "$here/../.." && pwd)
mkdir -p "$root/var"

# --- PostgreSQL -------------------------------------------------------------------------------------------------
ver=$(ls /usr/lib/postgresql | sort -V | tail -n 1)
[ -n "$ver" ] || { echo "start.sh: PostgreSQL is not installed (apt-get install postgresql)" >&2; exit 1; }
if ! pg_lsclusters -h | awk -v v="$ver" '$1 == v && $2 == "main" { found = 1 } END { exit !found }'; then
    pg_createcluster "$ver" main >/dev/null
fi
if ! pg_lsclusters -h | awk -v v="$ver" '$1 == v && $2 == "main" && $4 ~ /^online/ { found = 1 } END { exit !found }'; then
    pg_ctlcluster "$ver" main start
fi
pgport=$(pg_lsclusters -h | awk -v v="$ver" '$1 == v && $2 == "main" { print $3 }')
for _ in $(seq 1 30); do pg_isready -q -p "$pgport" && break; sleep 1; done

psql_admin() { (cd / && su postgres -c "psql -p $pgport -v ON_ERROR_STOP=1 -qAt $*"); }
if [ "$(psql_admin "-c \"SELECT 1 FROM pg_roles WHERE rolname = 'rendaren'\"")" != 1 ]; then
    psql_admin "-c \"CREATE ROLE rendaren LOGIN PASSWORD 'rendaren'\""
fi
if [ "$(psql_admin "-c \"SELECT 1 FROM pg_database WHERE datname = 'rendaren'\"")" != 1 ]; then
    # ICU German order (Ä/Ö/Ü next to A/O/U, as SQL Server's collations sort them); plain C.UTF-8 if ICU is missing
    psql_admin "-c \"CREATE DATABASE rendaren OWNER rendaren ENCODING 'UTF8' LOCALE 'C.UTF-8' LOCALE_PROVIDER icu ICU_LOCALE 'de-DE' TEMPLATE template0\"" 2>/dev/null \
        || psql_admin "-c \"CREATE DATABASE rendaren OWNER rendaren ENCODING 'UTF8' LOCALE 'C.UTF-8' TEMPLATE template0\""
fi
if [ "$(psql_admin "-d rendaren -c \"SELECT to_regclass('public.tusers') IS NOT NULL\"")" != t ]; then
    echo "start.sh: loading RendaRen/db/schema.sql and data.sql"
    { echo "SET ROLE rendaren;"; cat "$root/RendaRen/db/schema.sql" "$root/RendaRen/db/data.sql"; } \
        | psql_admin "-d rendaren --single-transaction" >/dev/null
fi

# --- the server -------------------------------------------------------------------------------------------------
export RENDAREN_WS_PORT="${RENDAREN_WS_PORT:-8053}"
export RENDAREN_DB="${RENDAREN_DB:-Host=localhost;Port=$pgport;Database=rendaren;Username=rendaren;Password=rendaren}"
export RENDAREN_OUTBOX="${RENDAREN_OUTBOX:-$root/var/outbox}"
mkdir -p "$RENDAREN_OUTBOX"
url="http://localhost:$RENDAREN_WS_PORT/"
answers() { curl -s -o /dev/null --max-time 2 "$url"; }

if answers; then
    echo "start.sh: WebService1453 already answers on $url"
    exit 0
fi
dotnet build "$here/WebService1453.csproj" -c Release -nologo -v q -clp:ErrorsOnly >/dev/null \
    || { dotnet build "$here/WebService1453.csproj" -c Release -nologo -v q -clp:ErrorsOnly; exit 1; }
setsid nohup dotnet "$here/bin/Release/net10.0/WebService1453.dll" >>"$root/var/ws.log" 2>&1 </dev/null &
echo $! >"$root/var/ws.pid"
for _ in $(seq 1 60); do
    if answers; then echo "start.sh: WebService1453 answers on $url (pid $(cat "$root/var/ws.pid"), log var/ws.log)"; exit 0; fi
    kill -0 "$(cat "$root/var/ws.pid")" 2>/dev/null || break
    sleep 0.5
done
echo "start.sh: WebService1453 did not come up; see $root/var/ws.log" >&2
tail -n 20 "$root/var/ws.log" >&2 || true
exit 1
