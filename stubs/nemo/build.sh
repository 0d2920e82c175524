#!/bin/sh
# Builds the stand-in for NVIDIA NeMo's speech library and lays out what the
# engine host expects beside it:
#   <out>/engine/cpu/libnemo_speech_asr_c.so and its MANIFEST.txt,
#   <out>/models/ with the stand-in model files and their MANIFEST.txt.
# Needs gcc, pkg-config and Debian's libpocketsphinx-dev and pocketsphinx-en-us.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
out=${1:?usage: build.sh <output folder>}
engine="$out/engine/cpu"
models="$out/models"
lib=libnemo_speech_asr_c.so
mkdir -p "$engine" "$models"

sha() { sha256sum "$1" | cut -d' ' -f1; }

# Replaces $2 with $1 only when they differ, so rebuilds leave times alone.
place() { if cmp -s "$1" "$2"; then rm -f "$1"; else mv -f "$1" "$2"; fi; }

gcc -O2 -shared -fPIC -fvisibility=hidden -Wall -o "$engine/$lib.new" "$here/nemo_speech_asr_c.c" \
    $(pkg-config --cflags --libs pocketsphinx) -lm -lpthread
place "$engine/$lib.new" "$engine/$lib"
printf 'library: %s\n%s %s\n' "$lib" "$(sha "$engine/$lib")" "$lib" > "$engine/MANIFEST.txt.new"
place "$engine/MANIFEST.txt.new" "$engine/MANIFEST.txt"

# models/MANIFEST.txt: "<key> <bytes> <sha256> <file>" a model.
: > "$models/MANIFEST.txt.new"
for key in asr diar; do
    cp "$here/../models/$key.model" "$models/$key.model.new"
    place "$models/$key.model.new" "$models/$key.model"
    printf '%s %s %s %s\n' "$key" "$(wc -c < "$models/$key.model" | tr -d ' ')" "$(sha "$models/$key.model")" "$key.model" \
        >> "$models/MANIFEST.txt.new"
done
place "$models/MANIFEST.txt.new" "$models/MANIFEST.txt"
