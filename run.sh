#!/usr/bin/env bash
# Starts the stand-in servers (stubs/start.sh) and PVGetter against them.
# PVGetter.local.config beside the exe points the program at the stand-ins on 127.0.0.1.
set -euo pipefail
cd "$(dirname "$0")"
bash stubs/start.sh
cd src/PVGetter/bin/Debug/net48
cat > PVGetter.local.config <<'XML'
<?xml version="1.0" encoding="utf-8"?>
<appSettings>
  <add key="ApiUrlRoot" value="http://127.0.0.1:18080/" />
  <add key="MediaSiteUrlRoot" value="http://127.0.0.1:18081/" />
  <add key="FtpServer" value="ftp://127.0.0.1:2121" />
  <add key="FtpUser" value="pvgetter" />
  <add key="FtpPassword" value="pvgetter" />
</appSettings>
XML
if [ -z "${DISPLAY:-}" ]; then
  exec xvfb-run -a mono PVGetter.exe "$@"
fi
exec mono PVGetter.exe "$@"
