#!/bin/bash
# Prints "type=ethernet" when the default route goes over a wired interface, "type=wifi" over a wireless one, nothing when offline.
dev=$(ip route show default 2>/dev/null | awk '{ for (i = 1; i < NF; i++) if ($i == "dev") { print $(i + 1); exit } }')
[ -n "$dev" ] || exit 0
if [ -d "/sys/class/net/$dev/wireless" ] || iw dev 2>/dev/null | awk -v dev="$dev" '$1 == "Interface" && $2 == dev { found = 1 } END { exit !found }'; then
    echo "type=wifi"
else
    echo "type=ethernet"
fi
