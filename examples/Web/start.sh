#!/bin/bash
# Builds and starts the example site: the SQL Server stand-in with App_Data/schema.sql on
# 127.0.0.1:14330 (the port in Web.config), then the site on 127.0.0.1:8090.
# Stops both on Ctrl-C or exit.
set -euo pipefail
cd "$(dirname "$0")"
SQL_PORT="${SQL_PORT:-14330}"
WEB_PORT="${WEB_PORT:-8090}"
dotnet build Web.csproj
dotnet build ../../stubs/SqlServer/SqlServerStub.csproj
dotnet ../../stubs/SqlServer/bin/Debug/net10.0/SqlServerStub.dll --port "$SQL_PORT" --init App_Data/schema.sql &
PIDS="$!"
trap 'kill $PIDS 2>/dev/null || true; wait' EXIT
trap 'exit 0' INT TERM
../../tools/serve-aspnet.sh . "$WEB_PORT" &
PIDS="$PIDS $!"
wait
