#!/usr/bin/env bash
# Starts the API on http://127.0.0.1:5080 with all it needs: the stand-ins of stubs/ (SQL Server on
# SQLite, ORCID, DOI) and an SMTP server that prints each mail (Debian's python3-aiosmtpd).
# Ctrl+C stops them all. Run data (SQLite file, uploads, saved records) goes under .run/ and
# Jalronor.Peerreview.Myprofile/data/.
set -eu
cd "$(dirname "$0")"
/usr/bin/python3 -c 'import aiosmtpd' 2>/dev/null || { apt-get update && apt-get install -y python3-aiosmtpd; }
dotnet build JalronorPeerReview.slnx
mkdir -p .run
trap 'kill $(jobs -p) 2>/dev/null' EXIT
dotnet stubs/StandIns/bin/Debug/net10.0/StandIns.dll --Database .run/standin.db &
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 &
cd Jalronor.Peerreview.Myprofile
dotnet bin/Debug/net10.0/Jalronor.Peerreview.Myprofile.dll --urls http://127.0.0.1:5080
