#!/usr/bin/env bash
# Builds the solution and runs its tests on PostgreSQL 15, which it installs where missing and
# starts, with the password the tests connect with (user postgres, password postgres, 127.0.0.1).
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v pg_ctlcluster >/dev/null || [ ! -d /etc/postgresql/15/main ]; then
    apt-get update
    apt-get install -y postgresql
fi
pg_ctlcluster 15 main start 2>/dev/null || pg_ctlcluster 15 main status >/dev/null
su postgres -c "psql -q -c \"ALTER USER postgres PASSWORD 'postgres'\""
dotnet test Bralavia.Alarms.slnx
