#!/usr/bin/env bash
# Builds the library, the example and the tests, then runs the tests under Xvfb and Mono.
set -euo pipefail
cd "$(dirname "$0")"

dotnet build -c Release tests
dotnet build -c Release example

packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
xvfb-run -a mono "$runner" tests/bin/Release/net48/Ellalin.Metrology.Controls.Annotations.Tests.dll -parallel none
