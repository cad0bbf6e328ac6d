#!/usr/bin/env bash
# Builds the site, starts a fresh copy of it with an empty database on 127.0.0.1:18080 and checks its jobs.
cd "$(dirname "$0")/.."
dotnet build src/HotelReservation/HotelReservation -v q || exit 1
work=$(mktemp -d) && cp -r src/HotelReservation/HotelReservation "$work/site" && rm -f "$work"/site/App_Data/*.db
PORT=18080 setsid bash start.sh "$work/site" > "$work/log" 2>&1 &
trap "kill -- -$!; rm -rf $work" EXIT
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
check "Register redirects to Index" 'Location: /$' "$(get Register -F email=u@x.com -F password=pw -F SecretAnswer=blue -F file=@pic.png -F file=@a.txt | tr -d '\r')"
check "Register stores the user and only a picture" 'u@x.com|pw|blue|.*Files/pic.png$' "$(sql 'SELECT * FROM "Table"')"
check "Register saves the picture in Files/" 'pic.png' "$(ls site/Files)"
check "a wrong password is refused" 'Wrong information.Please provide again.' "$(login u@x.com bad)"
check "admin logs in to admin" 'Location: /Home/admin' "$(login admin@admin.com admin)"
check "a user logs in to front" 'Location: /Home/front' "$(login u@x.com pw)"
check "index while logged in leads to front" 'Location: /Home/front' "$(get index)"
get logout > /dev/null
check "logout ends the session" 'name="password"' "$(get index)"
check "userprofile needs a login" 'Wrong Credentials!' "$(get userprofile)"

check "signup with a picture leads to front" 'Location: /Home/front' "$(get signup -F email=s@x.com -F password=p2 -F SecretAnswer=red -F file=@pic.png)"
check "signup stores the user" 's@x.com|p2|red|pic.png' "$(sql 'SELECT * FROM "Table"')"
check "signup refuses a file that is no picture" 'Please upload an image as your profile pic.' "$(get signup -F email=t@x.com -F 'file=@a.txt;filename=a.jpg.txt')"
check "CheckUsernameAvailibility finds stored emails only" '^truefalse$' "$(curl -s "$B/Home/CheckUsernameAvailibility?Username=s@x.com" "$B/Home/CheckUsernameAvailibility?Username=t@x.com")"
check "checkUser finds stored emails only" '^truefalse$' "$(curl -s "$B/Home/checkUser?email=s@x.com" "$B/Home/checkUser?email=t@x.com")"
check "getPass needs the right answer" '^"p2""Invalid Answer"$' "$(curl -s "$B/Home/getPass?email=s@x.com&ans=red" "$B/Home/getPass?email=s@x.com&ans=no")"
check "Save leads to index" 'Location: /$' "$(get Save -d '' | tr -d '\r')"
login u@x.com pw > /dev/null
check "signup while logged in leads to front" 'Location: /Home/front' "$(get signup)"
check "userprofile shows the user" 'value="u@x.com"' "$(get userprofile)"
check "userprofile saves a .jpg" 'Location: /Home/front' "$(get userprofile -F email=u@x.com -F password=p3 -F SecretAnswer=blue -F 'file=@pic.png;filename=me.jpg')"
check "userprofile updates the user" 'u@x.com|p3|blue|me.jpg' "$(sql 'SELECT * FROM "Table"')"
check "userprofile refuses a file that is no picture" 'Please upload an image as your profile pic.' "$(get userprofile -F email=u@x.com -F 'file=@a.txt;filename=a.jpg.txt')"
check "admin needs the admin's login" 'Location: /$' "$(get admin | tr -d '\r')"
login admin@admin.com admin > /dev/null
get adddata -d 'country=Pakistan&city=Lahore&HotelName=PC&NOOFROOMS=10&AVAILABEROOM=5' > /dev/null
get adddata -d 'country=France&city=Paris&HotelName=Ritz&NOOFROOMS=4&AVAILABEROOM=4' > /dev/null
check "GetHotels lists the hotels in Pakistan" '^\[{"id":1,"name":"PC"}\]$' "$(curl -s $B/Home/GetHotels)"
check "HotelData gives the hotel's rooms" '^\[{"noOfRooms":10,"RoomsAvailable":5}\]$' "$(curl -s $B/Home/HotelData/PC)"
check "booking allocates rooms" 'Rooms are allocated.' "$(get front/1 -d 'hotelname=PC&selectroom=2&secretnumber=c0de')"
check "booking more rooms than are free is refused" 'Rooms are less in number then your required.' "$(get front/1 -d 'hotelname=PC&selectroom=4&secretnumber=other')"
check "booking lowers the free rooms and stores the booking once" '^3|c0de|PC|2$' "$(sql 'SELECT RoomsAvailable, reserve.* FROM Hotel, reserve WHERE name = hotel')"
check "checkbooking2 shows the booking" 'Hotel: PC.*Rooms: 2' "$(get checkbooking2?secretcode=c0de | tr -d '\n')"
check "checkbooking2 refuses a wrong code" 'Wrong information.Please provide again.' "$(get checkbooking2?secretcode=none)"
check "adddata lists the hotel" '<td>PC</td><td>Pakistan</td><td>Lahore</td><td>10</td><td>3</td>' "$(get admin)"
get changed -d 'hotelname=PC&editrooms=7' > /dev/null
check "changed sets the free rooms" '^7$' "$(sql "SELECT RoomsAvailable FROM Hotel WHERE name = 'PC'")"
check "AddRooms allocates rooms" 'Rooms are allocated.' "$(get addrooms/1 -d 'hotelname=PC&AvailableRooms=3')"
check "AddRooms lowers the free rooms" '^4$' "$(sql "SELECT RoomsAvailable FROM Hotel WHERE name = 'PC'")"
get UpdateData -d 'name=Ritz&country=Italy&city=Rome&noOfRooms=4&RoomsAvailable=1' > /dev/null
check "UpdateData changes the hotel" '^Ritz|Italy|Rome|4|1$' "$(sql "SELECT * FROM Hotel WHERE name = 'Ritz'")"
check "Edit leads to the edit page" 'Location: /Home/editpage' "$(get Edit)"
check "Delete shows the hotel" 'Italy, Rome' "$(get Delete -d name=Ritz)"
get DeleteConfirm -d name=Ritz > /dev/null
check "DeleteConfirm removes the hotel" '^PC$' "$(sql 'SELECT name FROM Hotel')"
for page in forgotPassword checkbooking about contact tours editing editpage addrooms; do check "$page opens" 'HTTP/1.1 200' "$(get $page)"; done

echo "$pass passed, $fail failed"
[ $fail = 0 ]
