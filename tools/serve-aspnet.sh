#!/bin/bash
# Serves an ASP.NET site folder on 127.0.0.1 with Mono's fastcgi-mono-server4 behind nginx, in the
# foreground; stops both (by their own process ids) on Ctrl-C, TERM or exit.
# Usage: tools/serve-aspnet.sh SITE_DIR PORT [FCGI_PORT]
set -euo pipefail
SITE_DIR="$(cd "$1" && pwd)"
PORT="$2"
FCGI_PORT="${3:-$((PORT + 1000))}"
WORK="$(mktemp -d)"
PIDS=""
stop() {
    for pid in $PIDS; do kill "$pid" 2>/dev/null || true; done
    wait 2>/dev/null || true
    rm -rf "$WORK"
}
trap stop EXIT
trap 'exit 0' INT TERM

fastcgi-mono-server4 /applications=/:"$SITE_DIR"/ /socket=tcp:127.0.0.1:"$FCGI_PORT" > "$WORK/fastcgi.log" 2>&1 &
PIDS="$!"

mkdir -p "$WORK/logs"
cat > "$WORK/nginx.conf" <<CONF
daemon off;
master_process off;
pid $WORK/nginx.pid;
error_log $WORK/logs/error.log;
events { }
http {
    access_log off;
    client_body_temp_path $WORK/body;
    fastcgi_temp_path $WORK/fastcgi;
    proxy_temp_path $WORK/proxy;
    uwsgi_temp_path $WORK/uwsgi;
    scgi_temp_path $WORK/scgi;
    server {
        listen 127.0.0.1:$PORT;
        location / {
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME $SITE_DIR\$fastcgi_script_name;
        }
    }
}
CONF
nginx -c "$WORK/nginx.conf" -p "$WORK" &
PIDS="$PIDS $!"

for i in $(seq 1 100); do
    if (exec 3<>/dev/tcp/127.0.0.1/"$FCGI_PORT") 2>/dev/null && (exec 3<>/dev/tcp/127.0.0.1/"$PORT") 2>/dev/null; then
        echo "ASP.NET site $SITE_DIR listening on http://127.0.0.1:$PORT/"
        break
    fi
    sleep 0.2
done
wait
