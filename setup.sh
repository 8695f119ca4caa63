#!/bin/sh
# Installs what the module needs here, starts PostgreSQL and (re)creates the database "mt" on localhost.
set -e
cd "$(dirname "$0")"
for p in mono-devel postgresql unixodbc odbc-postgresql; do dpkg -s $p >/dev/null 2>&1 || need="$need $p"; done
[ -z "$need" ] || { apt-get update -qq; apt-get install -y -qq $need; }
service postgresql start
su postgres -c "psql -q" <<'SQL'
drop database if exists mt;
drop role if exists mt;
create role mt login password 'mt';
create database mt owner mt;
SQL
PGPASSWORD=mt psql -q -v ON_ERROR_STOP=1 -h localhost -U mt -d mt -f db/schema.sql -f stubs/oracle.sql
