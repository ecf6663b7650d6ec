#!/bin/bash
# Installs what the build, the tests and the example need (Mono, PostgreSQL), starts PostgreSQL
# and makes the database belsatra anew from db/schema.sql and db/example.sql.
set -e
cd "$(dirname "$0")"
export DEBIAN_FRONTEND=noninteractive
if ! command -v mono >/dev/null || ! command -v pg_ctlcluster >/dev/null; then
    apt-get update -qq
    apt-get install -y -qq mono-devel postgresql >/dev/null
fi
read -r version cluster _ < <(pg_lsclusters -h | head -1)
pg_ctlcluster "$version" "$cluster" status >/dev/null || pg_ctlcluster "$version" "$cluster" start
su postgres -c "PGOPTIONS='-c client_min_messages=warning' psql -q -v ON_ERROR_STOP=1" <<'SQL'
select 'create role belsatra login password ''belsatra''' where not exists (select from pg_roles where rolname = 'belsatra') \gexec
drop database if exists belsatra;
create database belsatra owner belsatra;
SQL
export PGPASSWORD=belsatra PGOPTIONS="-c client_min_messages=warning"
for file in db/schema.sql db/example.sql; do
    psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U belsatra -d belsatra -f "$file"
done
