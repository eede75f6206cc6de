#!/usr/bin/env bash
# The project's test command: installs and starts what the tests need (PostgreSQL and MariaDB from
# Debian's packages, on this machine only), creates the test database and user in each, hands the
# tests their connection strings through the environment, then builds and runs all tests.
set -euo pipefail
cd "$(dirname "$0")/.."

need=()
command -v pg_ctlcluster >/dev/null || need+=(postgresql)
command -v mariadbd >/dev/null || [ -x /usr/sbin/mariadbd ] || need+=(mariadb-server)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi

service postgresql start >/dev/null
service mariadb start >/dev/null
for _ in $(seq 30); do
  pg_isready -q -h 127.0.0.1 && mariadb -e 'SELECT 1' >/dev/null 2>&1 && break
  sleep 1
done

su postgres -c "psql -q -v ON_ERROR_STOP=1" <<'SQL'
SELECT 'CREATE ROLE ixtetor LOGIN PASSWORD ''ixtetor''' WHERE NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'ixtetor')\gexec
SELECT 'CREATE DATABASE ixtetor_test OWNER ixtetor' WHERE NOT EXISTS (SELECT 1 FROM pg_database WHERE datname = 'ixtetor_test')\gexec
SQL
mariadb <<'SQL'
CREATE DATABASE IF NOT EXISTS ixtetor_test;
CREATE USER IF NOT EXISTS 'ixtetor'@'127.0.0.1' IDENTIFIED BY 'ixtetor';
GRANT ALL ON ixtetor_test.* TO 'ixtetor'@'127.0.0.1';
SQL

export IXTETOR_TEST_POSTGRESQL="Host=127.0.0.1;Port=5432;Database=ixtetor_test;Username=ixtetor;Password=ixtetor"
export IXTETOR_TEST_MARIADB="Server=127.0.0.1;Port=3306;Database=ixtetor_test;User ID=ixtetor;Password=ixtetor"

dotnet test tests/Ixtetor.Tests
