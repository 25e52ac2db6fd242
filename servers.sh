#!/bin/bash
# 安装运行所需软件包、构建并启停 IRIS 与医保中心替身；由 test.sh 与 start.sh 引用
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v xdg-open >/dev/null || ! command -v gcc >/dev/null || ! fc-list :lang=zh 2>/dev/null | grep -q .; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-devel xvfb xauth xdg-utils gcc fontconfig fonts-wqy-microhei >/dev/null
fi
ini() { sed -n "/^\[$1\]/,/^\[/p" "$ROOT/DordaVik/Config.ini" | sed -n "s/^$2=//p" | tr -d '\r'; }

start_servers() {
  dotnet build "$ROOT/stubs/Iris/Iris.csproj" -v q -nologo >/dev/null
  dotnet build "$ROOT/stubs/Center/Center.csproj" -v q -nologo >/dev/null
  local iris_port=$(ini INSU ip | sed 's/.*://') center_port=$(ini INF centerURL | sed 's#http://[^:]*:\([0-9]*\).*#\1#')
  dotnet "$ROOT/stubs/Iris/bin/Debug/net10.0/Iris.dll" --port "$iris_port" --auth "$(ini INSU authorization)" ${1:+--seed "$ROOT/$1"} > /tmp/dordavik-iris.log 2>&1 &
  IRIS_PID=$!
  dotnet "$ROOT/stubs/Center/bin/Debug/net10.0/Center.dll" --port "$center_port" --sign "$(ini INF BusinessID)" > /tmp/dordavik-center.log 2>&1 &
  CENTER_PID=$!
  for port in "$iris_port" "$center_port"; do
    for i in $(seq 50); do (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
  done
}

stop_servers() {
  kill $IRIS_PID $CENTER_PID 2>/dev/null || true
}
