# Shared by scripts/start, scripts/stop and scripts/test (sourced).
set -e
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
SRC=$ROOT/src
RUN=$ROOT/run
SITE_PORT=${SITE_PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
STUB_PORT=${STUB_PORT:-8090}
DB_NAME=${DB_NAME:-smsgw}
export PGPASSWORD=smsgw SMSGW_DB="Host=127.0.0.1;Port=5432;Database=$DB_NAME;Username=smsgw;Password=smsgw"
mkdir -p "$RUN"
cd "$ROOT"

build() {
  if [ -f package-lock.json ]; then npm ci --no-audit --no-fund; else npm install --no-audit --no-fund; fi
  mkdir -p src/Js/plugins/jquery src/Res/js
  cp node_modules/jquery/dist/jquery.min.js src/Js/plugins/jquery/jquery-1.11.1.min.js
  cp node_modules/jquery/dist/jquery.min.js src/Res/js/jquery.js
  dotnet build lib/Lib.csproj -c Release -o src/bin
}

pg() { runuser -u postgres -- psql -qtAX -v ON_ERROR_STOP=1 "$@"; }

start_db() {
  pg_lsclusters -h | grep -q '^15 *main ' || pg_createcluster 15 main
  pg_ctlcluster 15 main status >/dev/null || pg_ctlcluster 15 main start
  [ "$(pg -c "SELECT 1 FROM pg_roles WHERE rolname='smsgw'")" = 1 ] ||
    pg -c "CREATE ROLE smsgw LOGIN PASSWORD 'smsgw'"
}

create_db() {
  [ "$(pg -c "SELECT 1 FROM pg_database WHERE datname='$DB_NAME'")" = 1 ] && return
  pg -c "CREATE DATABASE \"$DB_NAME\" OWNER smsgw ENCODING 'UTF8' LC_COLLATE 'C' LC_CTYPE 'C' TEMPLATE template0"
  for f in db/*.sql; do
    echo "applying $f"
    psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U smsgw -d "$DB_NAME" -f "$f"
  done
}

recreate_db() {
  pg -c "DROP DATABASE IF EXISTS \"$DB_NAME\" WITH (FORCE)"
  create_db
}

start_stub() {
  curl -s -o /dev/null "http://127.0.0.1:$STUB_PORT/messages" && return
  STUB_PORT=$STUB_PORT python3 stubs/mt_gateway.py >"$RUN/stub.log" 2>&1 &
  echo $! >"$RUN/stub.pid"
  for i in $(seq 20); do curl -s -o /dev/null "http://127.0.0.1:$STUB_PORT/messages" && return; sleep 0.5; done
  echo "stub did not start, see $RUN/stub.log" >&2; return 1
}

start_site() {
  fastcgi-mono-server4 /applications=/:"$SRC" /socket=tcp:127.0.0.1:"$FCGI_PORT" >"$RUN/fastcgi.log" 2>&1 &
  echo $! >"$RUN/fastcgi.pid"
  sed -e "s|@RUN@|$RUN|g; s|@SRC@|$SRC|g; s|@SITE_PORT@|$SITE_PORT|g; s|@FCGI_PORT@|$FCGI_PORT|g" \
    scripts/nginx.conf.template >"$RUN/nginx.conf"
  nginx -c "$RUN/nginx.conf" -p "$RUN"
  local url=http://127.0.0.1:$SITE_PORT/Default.aspx code
  local end=$((SECONDS + 120))
  while :; do
    code=$(curl -s -o /dev/null -m 120 -w '%{http_code}' "$url" || true)
    case $code in 000|502|504) ;; *) break ;; esac
    [ $SECONDS -lt $end ] || { echo "site did not answer, see $RUN/fastcgi.log" >&2; return 1; }
    sleep 1
  done
  echo "Site: $url"
}

stop_all() {
  local p pid i
  for p in nginx fastcgi stub; do
    [ -f "$RUN/$p.pid" ] || continue
    pid=$(cat "$RUN/$p.pid")
    kill "$pid" 2>/dev/null || true
    for i in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.2; done
    rm -f "$RUN/$p.pid"
  done
}
