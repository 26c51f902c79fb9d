#!/bin/bash
# Installs what a new machine lacks to build, run and test the program; safe to run again.
set -e
arrPackages=(mono-devel xvfb xauth wkhtmltopdf poppler-utils)
arrMissing=()
for strPackage in "${arrPackages[@]}"; do
    dpkg -s "$strPackage" >/dev/null 2>&1 || arrMissing+=("$strPackage")
done
if [ ${#arrMissing[@]} -gt 0 ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y "${arrMissing[@]}"
fi
