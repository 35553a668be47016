#!/bin/bash
# Lists the serial devices, one line each: "<port> <vendor> <model>", named as in the USB ID database.
for port in /dev/ttyUSB* /dev/ttyACM*; do
    [ -e "$port" ] || continue
    vendor=""
    model=""
    while IFS='=' read -r key value; do
        case "$key" in
            ID_VENDOR_FROM_DATABASE) vendor="$value" ;;
            ID_MODEL_FROM_DATABASE) model="$value" ;;
        esac
    done < <(udevadm info --query=property --name="$port" 2>/dev/null)
    echo "$port $vendor $model"
done
