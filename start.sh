#!/bin/bash
# 启动程序：bash start.sh [BasicData|Clearing|HandleException ...]；先启动两个替身服务，依次打开所给窗口，全部退出后停止
set -e
cd "$(dirname "$0")"
source ./servers.sh
dotnet build DordaVik/DordaVik.csproj -v q -nologo >/dev/null
start_servers tests/seed.sql
trap stop_servers EXIT
cd DordaVik/bin/Debug/net48
mkdir -p D:
for module in "${@:-BasicData}"; do
  if [ -n "$DISPLAY" ]; then MONO_IOMAP=all mono DordaVik.exe "$module"
  else MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x800x24" mono DordaVik.exe "$module"; fi
done
