#!/usr/bin/env bash
# Builds the site, starts a fresh copy of it with an empty database on 127.0.0.1:18080 and checks its jobs.
cd "$(dirname "$0")/.."
dotnet build src/HotelReservation/HotelReservation -v q || exit 1
work=$(mktemp -d) && cp -r src/HotelReservation/HotelReservation "$work/site" && rm -f "$work"/site/App_Data/*.db
PORT=18080 setsid bash start.sh "$work/site" > "$work/log" 2>&1 &
trap "kill -- -$!" EXIT
cd "$work" && printf '\x89PNG' > pic.png && echo text > a.txt
B=http://127.0.0.1:18080
for i in $(seq 60); do curl -sf $B/ > /dev/null && break; sleep 1; done
pass=0 fail=0
check() { # name, pattern, text
  if grep -q -- "$2" <<< "$3"; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $1"; fi
}
get() { curl -s -i -b cj -c cj "$B/Home/$@"; }
login() {
  rm -f cj
  token=$(get index | sed -n 's/.*__RequestVerificationToken" type="hidden" value="\([^"]*\)".*/\1/p')
  get index --data-urlencode "__RequestVerificationToken=$token" -d "email=$1&password=$2"
}
sql() { sqlite3 site/App_Data/hotel.db "$1"; }

check "/ shows the login form" 'name="password"' "$(curl -s $B/)"
check "Register redirects to Index" 'Location: /$' "$(get Register -F email=u@x.com -F password=pw -F SecretAnswer=blue -F file=@pic.png | tr -d '\r')"
check "Register stores the user" 'u@x.com|pw|blue' "$(sql 'SELECT * FROM "Table"')"
check "Register saves the picture in Files/" 'pic.png' "$(ls site/Files)"
check "a wrong password is refused" 'Wrong information.Please provide again.' "$(login u@x.com bad)"
check "admin logs in to admin" 'Location: /Home/admin' "$(login admin@admin.com admin)"
check "a user logs in to front" 'Location: /Home/front' "$(login u@x.com pw)"
check "index while logged in leads to front" 'Location: /Home/front' "$(get index)"
get logout > /dev/null
check "logout ends the session" 'name="password"' "$(get index)"

echo "$pass passed, $fail failed"
[ $fail = 0 ]
