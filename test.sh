#!/bin/bash
# Builds everything and runs all tests under Mono (and Xvfb where no display is set).
set -e
cd "$(dirname "$0")"
dotnet build tests/Nsf2Pdf.Tests/Nsf2Pdf.Tests.csproj
export MONO_IOMAP=all PATH="$PWD/stubs/bin:$PATH"
strRunner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
mkdir -p TestResults
arrCommand=(mono "$strRunner" tests/Nsf2Pdf.Tests/bin/Debug/net48/Nsf2Pdf.Tests.dll -noshadow -xml TestResults/results.xml "$@")
if [ -z "$DISPLAY" ]; then
    xvfb-run -a -s "-screen 0 1024x768x24" "${arrCommand[@]}"
else
    "${arrCommand[@]}"
fi
