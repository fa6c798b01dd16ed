#!/usr/bin/env bash
# Builds everything, starts the stand-ins of stubs/ (SQL Server on SQLite, ORCID, DOI) on a fresh
# SQLite file, runs all the tests, then stops the stand-ins. The tests bring their own SMTP server.
set -eu
cd "$(dirname "$0")"
dotnet build JalronorPeerReview.slnx
mkdir -p .run
rm -f .run/test.db
dotnet stubs/StandIns/bin/Debug/net10.0/StandIns.dll --Database .run/test.db > .run/standins-test.log 2>&1 &
standins=$!
trap 'kill $standins' EXIT
for port in 14333 5081; do
  for _ in $(seq 120); do (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.5; done
done
kill -0 $standins 2>/dev/null || { cat .run/standins-test.log; exit 1; }
STANDIN_DB="$PWD/.run/test.db" dotnet test JalronorPeerReview.slnx --no-build "$@"
