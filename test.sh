#!/usr/bin/env bash
# Builds the solution and runs its tests on PostgreSQL 15, which it installs where missing and
# starts, with the password the tests connect with (user postgres, password postgres, 127.0.0.1).
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v pg_ctlcluster >/dev/null || [ ! -d /etc/postgresql/15/main ]; then
    apt-get update
    apt-get install -y postgresql
fi
if ! pg_ctlcluster 15 main status >/dev/null 2>&1; then
    # A socket lock left by a server that was not shut down names a process id that may be in use again.
    rm -f /var/run/postgresql/.s.PGSQL.*.lock
    pg_ctlcluster 15 main start
fi
su postgres -c "psql -q -c \"ALTER USER postgres PASSWORD 'postgres'\""
dotnet test Bralavia.Alarms.slnx
