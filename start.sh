#!/usr/bin/env bash
# Starts the site on http://127.0.0.1:$PORT/ (8080 by default): bash start.sh [site folder]
set -e
site=$(realpath "${1:-$(dirname "$0")/src/HotelReservation/HotelReservation}")
port=${PORT:-8080}
tmp=$(mktemp -d)
[ -f "$site/App_Data/hotel.db" ] || sqlite3 "$site/App_Data/hotel.db" < "$site/App_Data/schema.sql"
cat > "$tmp/nginx.conf" <<CONF
pid $tmp/nginx.pid;
events {}
http {
  server {
    listen 127.0.0.1:$port;
    root $site;
    location = / { rewrite ^ /Home/index last; }
    location / {
      fastcgi_pass 127.0.0.1:$((port + 1));
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$((port + 1)) &
exec nginx -c "$tmp/nginx.conf" -g 'daemon off;'
