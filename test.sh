#!/usr/bin/env bash
# Installs what the tests need, builds the solution and runs every test.
set -euo pipefail
cd "$(dirname "$0")"
apt-get update -qq
DEBIAN_FRONTEND=noninteractive apt-get install -y -qq curl mariadb-server mono-fastcgi-server4 mono-devel nginx-light >/dev/null
src/bookstore/start.sh
dotnet test BookStore.sln
