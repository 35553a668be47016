#!/bin/bash
# Prints "Yes" when the machine has a wireless network interface, "No" otherwise.
if ls -d /sys/class/net/*/wireless >/dev/null 2>&1 || iw dev 2>/dev/null | awk '$1 == "Interface" { found = 1 } END { exit !found }'; then
    echo "Yes"
else
    echo "No"
fi
