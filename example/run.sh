#!/usr/bin/env bash
# Starts two devices of a LAN match on this machine, 127.0.0.2 and 127.0.0.3; the second waits
# two seconds before asking, so it joins the first one's request.
cd "$(dirname "$0")/.." || exit 1
dotnet build example/Example.csproj -v q -nologo || exit 1
export UNITY_LAN_ADDRESSES=127.0.0.2,127.0.0.3
UNITY_DEVICE_ADDRESS=127.0.0.2 dotnet example/bin/Debug/net10.0/Example.dll 0 2>&1 | sed -u "s/^/[127.0.0.2] /" &
UNITY_DEVICE_ADDRESS=127.0.0.3 dotnet example/bin/Debug/net10.0/Example.dll 2 2>&1 | sed -u "s/^/[127.0.0.3] /" &
wait
