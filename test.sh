#!/usr/bin/env bash
# Builds the solution and runs the tests, each test class in a process of its own: the game, like on a device,
# keeps one scene and its static state per process, so a class's tests start from a game no other class has left.
set -uo pipefail
cd "$(dirname "$0")"
dotnet build Game.sln -v q -nologo || exit 1
failed=0
classes=$(grep -ho "^public class [A-Za-z0-9_]*Tests\b" tests/Game.Tests/*.cs | awk '{print $3}' | sort)
for c in $classes; do
    echo "== $c"
    # A class's tests, less those of classes whose names end in its name (BattleTests, AllianceBattleTests).
    filter="FullyQualifiedName~$c."
    for o in $classes; do [[ $o != "$c" && $o == *"$c" ]] && filter="$filter&FullyQualifiedName!~$o."; done
    dotnet test tests/Game.Tests/Game.Tests.csproj --no-build --nologo --filter "$filter" || failed=1
done
exit $failed
