#!/bin/bash
# Scans for Wi-Fi networks and prints wpa_cli's scan results: "bssid / frequency / signal level / flags / ssid" lines.
# $1: interface ("default" = the first wireless interface)
iface=$1; [ "$iface" = default ] && iface=$(iw dev 2>/dev/null | awk '$1 == "Interface" { print $2; exit }')
iface=${iface:-wlan0}
echo "# Initiating SSID scan [5s sec] ..."
wpa_cli -i "$iface" scan
sleep 5
wpa_cli -i "$iface" scan_results
