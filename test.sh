#!/bin/bash
# 构建全部并运行测试：安装所需软件包，启动 IRIS 与医保中心替身（测试数据 tests/seed.sql），在 Xvfb 下用 Mono 运行 xunit
set -e
cd "$(dirname "$0")"
source ./servers.sh
dotnet build tests/DordaVik.Tests.csproj -v q -nologo
start_servers tests/seed.sql
trap stop_servers EXIT
cd tests/bin/Debug/net48
MONO_IOMAP=all LD_LIBRARY_PATH="$ROOT/DordaVik/bin/Debug/net48" xvfb-run -a -s "-screen 0 1280x800x24" \
  mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe DordaVik.Tests.dll -parallel none "$@"
