#!/bin/bash
# Builds and starts the program under Mono (under Xvfb where no display is set).
set -e
cd "$(dirname "$0")"
dotnet build src/Nsf2Pdf.csproj
export MONO_IOMAP=all PATH="$PWD/stubs/bin:$PATH"
cd src/bin/Debug/net48
if [ -z "$DISPLAY" ]; then
    exec xvfb-run -a -s "-screen 0 1024x768x24" mono Nsf2Pdf.exe
else
    exec mono Nsf2Pdf.exe
fi
