#!/usr/bin/env bash
# Builds the solution, lays out the web application in run/site (044's site folder: Web.config and the kdservice
# registry, bin/ filled from the build), applies the site's schema (App_Data/schema.sql) to the database its Web.config
# names where its tables are missing, and serves it on http://127.0.0.1:PORT/ through stubs/WebHost.
#   bash start.sh [port]          build, lay out, apply the schema, start (default port 8080)
#   bash start.sh --layout        lay out only (no build, no start)
cd "$(dirname "$0")"
if [ "$1" != "--layout" ]; then
  dotnet build Enterprise.sln -nologo -v q -clp:ErrorsOnly || exit 1
fi
SITE=run/site
rm -rf "$SITE" && mkdir -p "$SITE/bin"
cp -r 044_KingdeeBOSServiceFacadeKDService/site/. "$SITE/"
for d in [0-9][0-9][0-9]_*/bin/Debug/net48 stubs/*/bin/Debug/net48; do
  cp -n "$d"/*.dll "$SITE/bin/" 2>/dev/null
done
cp stubs/WebHost/bin/Debug/net48/WebHost.exe "$SITE/bin/"
[ "$1" = "--layout" ] && exit 0
# The connection string's parts (Host=...;Port=...;Database=...;Username=...;Password=...) for psql.
CS=$(sed -n 's/.*key="KDDBConnectionString" value="\([^"]*\)".*/\1/p' "$SITE/Web.config")
part() { echo "$CS" | tr ';' '\n' | sed -n "s/^$1=//Ip" | head -1; }
PGPASSWORD="$(part Password)" psql -q -X -v ON_ERROR_STOP=1 -h "$(part Host)" -p "$(part Port)" -U "$(part Username)" \
  -d "$(part Database)" -f "$SITE/App_Data/schema.sql" || echo "start.sh: the schema was not applied (see above)" >&2
export MONO_IOMAP=all
exec mono "$SITE/bin/WebHost.exe" "$SITE" "${1:-8080}"
