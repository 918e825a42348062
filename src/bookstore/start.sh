#!/usr/bin/env bash
# Starts the order page (as root): MariaDB with the schema loaded if absent, fastcgi-mono-server4 with
# the site, nginx in front on http://127.0.0.1:${PORT:-8090}/BookOrderForm.aspx. Running it again keeps what runs.
set -euo pipefail
SITE=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-8090}
FCGI=${FCGI_PORT:-9085}
RUN=/tmp/bookstore-site
mkdir -p $RUN

dotnet build "$SITE/bookstore.csproj" -nologo -v q

mariadb-admin ping >/dev/null 2>&1 || service mariadb start
mariadb -e "SELECT 1 FROM dbo.Books LIMIT 1" >/dev/null 2>&1 || mariadb < "$SITE/bookstore.sql"

if ! { [ -f $RUN/fastcgi.pid ] && kill -0 "$(cat $RUN/fastcgi.pid)" 2>/dev/null; }; then
  nohup fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:$FCGI > $RUN/fastcgi.log 2>&1 &
  echo $! > $RUN/fastcgi.pid
fi

cat > $RUN/nginx.conf <<CONF
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
  access_log off;
  server {
    listen 127.0.0.1:$PORT;
    root $SITE;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$FCGI;
    }
  }
}
CONF
if [ -f $RUN/nginx.pid ] && kill -0 "$(cat $RUN/nginx.pid)" 2>/dev/null; then
  nginx -c $RUN/nginx.conf -s reload 2>/dev/null
else
  nginx -c $RUN/nginx.conf
fi

# the first request compiles the page
for i in $(seq 60); do
  curl -sf -o /dev/null http://127.0.0.1:$PORT/BookOrderForm.aspx && exit 0
  sleep 2
done
echo "order page did not answer; see $RUN/fastcgi.log" >&2
exit 1
