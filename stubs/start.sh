#!/usr/bin/env bash
# Builds the solution and starts, on 127.0.0.1, what PVGetter and the tests talk to:
#   18080  backend API stand-in (stubs/Backend)
#   18081  media site stand-in (stubs/MediaSite)
#   2121   FTP server (Debian's python3-pyftpdlib), root folder $PVG_RUN/ftp
#   2222   SFTP server (Debian's openssh-server), user upload_user
# A server that already answers on its port is left as it is. Logs go to $PVG_RUN.
set -euo pipefail
cd "$(dirname "$0")/.."
PVG_RUN=${PVG_RUN:-/tmp/pvgetter-run}
mkdir -p "$PVG_RUN/ftp"
dotnet build PVGetter.sln -v q -nologo >"$PVG_RUN/build.log" 2>&1 || { cat "$PVG_RUN/build.log"; exit 1; }

listening() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
wait_for() { for _ in $(seq 1 100); do listening "$1" && return 0; sleep 0.2; done; echo "port $1 did not open" >&2; exit 1; }

if ! listening 18080; then
  nohup mono stubs/Backend/bin/Debug/net48/BackendStub.exe 18080 stubs/Backend/seed.json >"$PVG_RUN/backend.log" 2>&1 &
fi
if ! listening 18081; then
  nohup mono stubs/MediaSite/bin/Debug/net48/MediaSiteStub.exe 18081 stubs/MediaSite/seed.json >"$PVG_RUN/mediasite.log" 2>&1 &
fi
if ! listening 2121; then
  cp -rn stubs/ftp/. "$PVG_RUN/ftp/"
  nohup /usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p 2121 -w -d "$PVG_RUN/ftp" -u pvgetter -P pvgetter >"$PVG_RUN/ftp.log" 2>&1 &
fi
if ! listening 2222; then
  id upload_user >/dev/null 2>&1 || useradd -m -d /home/upload_user -s /bin/sh upload_user
  echo 'upload_user:upload_pass' | chpasswd
  mkdir -p /home/upload_user/gurunavi /run/sshd
  chown upload_user /home/upload_user/gurunavi
  [ -f "$PVG_RUN/ssh_host_ed25519_key" ] || ssh-keygen -q -t ed25519 -N '' -f "$PVG_RUN/ssh_host_ed25519_key"
  /usr/sbin/sshd -f stubs/sftp/sshd_config -h "$PVG_RUN/ssh_host_ed25519_key" -E "$PVG_RUN/sshd.log"
fi
for port in 18080 18081 2121 2222; do wait_for "$port"; done
