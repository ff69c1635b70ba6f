#!/usr/bin/env bash
# Stand-in for the game's engine.dll, which is not part of this project: writes a zero-filled file
# at the path given ($1), just long enough for the eight resolution slots that VTMBResPatchLogic reads
# (0x1AD454 to 0x1AD470, 4 bytes apart), holding 800, 600, 1024, 768, 1280, 1024, 1600, 1200
# as little-endian 16-bit values in those slots, in that order.
set -e
out=${1:?usage: make-engine-dll.sh path/to/engine.dll}
rm -f "$out"
truncate -s 1758322 "$out"
position=1758292
for value in 800 600 1024 768 1280 1024 1600 1200
do
	printf "\\x$(printf %02x $((value & 255)))\\x$(printf %02x $((value >> 8)))" | dd of="$out" bs=1 seek=$position conv=notrunc status=none
	position=$((position + 4))
done
