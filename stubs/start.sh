#!/usr/bin/env bash
# Starts the stand-in server with the sample seed on 127.0.0.1 and the stand-in phone pointed at it.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build sydeNoMobile.sln -v q -nologo -clp:ErrorsOnly
export SMS_INBOX="${SMS_INBOX:-${TMPDIR:-/tmp}/sydeno-sms-inbox.txt}"
export PHONE_DATA="${PHONE_DATA:-${TMPDIR:-/tmp}/sydeno-phone}"
export PHONE_PICTURES="${PHONE_PICTURES:-$PWD/stubs/Device/pictures}"
export PHONE_LOCATION="${PHONE_LOCATION:-12.9716,77.5946}"
export API_BASE_URL="http://127.0.0.1:${PORT:-5080}/"
dotnet stubs/Server/bin/Debug/net10.0/sydeNo.Server.dll --urls "$API_BASE_URL" > "${TMPDIR:-/tmp}/sydeno-server.log" 2>&1 &
server=$!
trap 'kill $server' EXIT
until (echo > "/dev/tcp/127.0.0.1/${PORT:-5080}") 2>/dev/null; do sleep 0.2; done
dotnet stubs/Device/bin/Debug/net10.0/sydeNo.Device.dll
