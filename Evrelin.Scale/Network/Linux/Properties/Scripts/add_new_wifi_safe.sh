#!/bin/bash
# Connects to a Wi-Fi network and keeps it only once connected: then drops the other networks, saves and prints "Done." last.
# Otherwise wpa_supplicant goes back to its saved configuration.
# $1: interface ("default" = the first wireless interface), $2: how long to wait for the connection (e.g. 10s),
# $3: the add_new_wifi script, $4: the clear_wifi_config script, $5: SSID, $6: password (none for an open network)
iface=$1; [ "$iface" = default ] && iface=$(iw dev 2>/dev/null | awk '$1 == "Interface" { print $2; exit }')
export iface=${iface:-wlan0}
if id=$("$3" "$iface" "$5" "$6") && wpa_cli -i "$iface" select_network "$id" | grep -qx OK &&
    id=$id timeout "$2" bash -c 'until [ "$(wpa_cli -i "$iface" status | grep -cxE "id=$id|wpa_state=COMPLETED")" = 2 ]; do sleep 1; done'; then
    "$4" "$iface" "$id"
    wpa_cli -i "$iface" save_config >/dev/null
    echo "Connected to '$5'."
    echo "Done."
else
    wpa_cli -i "$iface" reconfigure >/dev/null
    echo "Could not connect to '$5'."
fi
