#!/bin/sh
# Plays each job on the phone; checks the last line printed and the pages served so far.
dotnet build -nologo -v q || exit 1
python3 -m http.server 8765 -b 127.0.0.1 -d tests 2> bin/server.log &
trap "kill $!" EXIT
sleep 1
passed=0
failed=0

check() {
    got="$(printf "$1" | dotnet bin/Debug/net10.0/PriroVex.dll | tail -n 1) $(grep -c GET bin/server.log)"
    [ "$got" = "$2" ] && passed=$((passed + 1)) || { failed=$((failed + 1)); echo "FAIL: $1 gave $got"; }
}

page="MainActivity: Button Gone, WebView Visible http://127.0.0.1:8765"
check "" "SettingsActivity:  0"
check "type serverUrl 127.0.0.1:8765\nback" "$page 1"
check "type serverUrl 127.0.0.1:1\nback\ntap\ntype serverUrl https://127.0.0.1:1\nback" \
    "MainActivity: Button Visible, WebView Visible https://127.0.0.1:1 1"
check "type serverUrl 127.0.0.1:8765\nback\nrotate\nrestart" "$page 3"
echo "$passed passed, $failed failed"
[ $failed = 0 ]
