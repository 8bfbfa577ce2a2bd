#!/bin/bash
# ./test.sh: build, start everything on its own ports and a fresh data folder (.run/test),
# run the tests against it, stop what it started; exits with the tests' exit code.
set -euo pipefail
cd "$(dirname "$0")"
export RUN_DIR=$PWD/.run/test PORT=${PORT:-8090} DB_PORT=${DB_PORT:-5434} SMTP_PORT=${SMTP_PORT:-2535}
unset FCGI_PORT
[ -d "$RUN_DIR" ] && ./start.sh stop >/dev/null
rm -rf "$RUN_DIR"
trap './start.sh stop' EXIT
./start.sh
SITE_URL=http://127.0.0.1:$PORT \
DB_CONN="Host=127.0.0.1;Port=$DB_PORT;Database=melnenex;Username=postgres;Search Path=dbo,public" \
MAIL_DIR=$RUN_DIR/mail SMS_LOG=$RUN_DIR/sms.log \
  dotnet test tests/Tests.csproj
