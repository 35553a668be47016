#!/bin/bash
# Removes every configured Wi-Fi network but the one to keep.
# $1: interface, $2: network id to keep (none = remove all)
wpa_cli -i "$1" list_networks | awk -F '\t' 'NR > 1 { print $1 }' | while read -r id; do
    [ "$id" = "$2" ] || wpa_cli -i "$1" remove_network "$id" >/dev/null
done
