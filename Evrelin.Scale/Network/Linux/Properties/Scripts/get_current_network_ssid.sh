#!/bin/bash
# Prints the current connection as key=value lines: "type=ethernet" when wired, otherwise wpa_cli's status (bssid, freq, ssid, ...).
# $1: interface ("default" = the first wireless interface), $2: path of the executable connectivity type script
type=$("$2")
[ -n "$type" ] && echo "$type"
[ "$type" = "type=ethernet" ] && exit 0
iface=$1; [ "$iface" = default ] && iface=$(iw dev 2>/dev/null | awk '$1 == "Interface" { print $2; exit }')
wpa_cli -i "${iface:-wlan0}" status
