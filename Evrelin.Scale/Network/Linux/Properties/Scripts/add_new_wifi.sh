#!/bin/bash
# Adds a Wi-Fi network to wpa_supplicant (in memory, not saved) and prints its network id; fails if wpa_supplicant refuses a setting.
# $1: interface, $2: SSID, $3: password (none for an open network)
id=$(wpa_cli -i "$1" add_network | tail -n 1)
[[ $id =~ ^[0-9]+$ ]] || exit 1
wpa_cli -i "$1" set_network "$id" ssid "\"$2\"" | grep -qx OK || exit 1
if [ -n "$3" ]; then
    wpa_cli -i "$1" set_network "$id" psk "\"$3\"" | grep -qx OK || exit 1
else
    wpa_cli -i "$1" set_network "$id" key_mgmt NONE | grep -qx OK || exit 1
fi
echo "$id"
