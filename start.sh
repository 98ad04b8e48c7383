#!/usr/bin/env bash
# Builds the screen, creates its database from the SQL files when it is missing, and serves it on
# http://127.0.0.1:8080 through fastcgi-mono-server4 and nginx. Ctrl-C stops both.
set -e
cd "$(dirname "$0")"
dotnet build UID02801C.csproj -nologo -v q
db=web/App_Data/$(sed -n 's/.*key="DbName" value="\([^"]*\)".*/\1/p' web/web.config).db
mkdir -p web/App_Data run
[ -f "$db" ] || cat stubs/framework.sql db/UID02801C.sql | sqlite3 "$db"
trap 'kill $(jobs -p) 2>/dev/null' EXIT
fastcgi-mono-server4 /applications=/:"$PWD/web" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD/" -c "$PWD/nginx.conf" &
echo "Open http://127.0.0.1:8080/UID02801C.ashx?ZZLiveBlock=DEMO&UID02801A.XCQT_NO=Q001"
wait
