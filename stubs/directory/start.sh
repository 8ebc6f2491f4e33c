#!/usr/bin/env bash
# Stands in for an Active Directory domain controller: starts Debian's slapd on
# ldap://127.0.0.1:10389/ with a fresh database loaded from adtool.ldif.
set -e
here=$(cd "$(dirname "$0")" && pwd)
run=${TMPDIR:-/tmp}/adtool-directory
if [ -f "$run/slapd.pid" ]; then
  pid=$(cat "$run/slapd.pid")
  kill "$pid" 2>/dev/null || true
  while kill -0 "$pid" 2>/dev/null; do sleep 0.1; done
fi
rm -rf "$run" && mkdir -p "$run/db"
sed -e "s|@HERE@|$here|g" -e "s|@RUN@|$run|g" "$here/slapd.conf" >"$run/slapd.conf"
slapadd -f "$run/slapd.conf" -l "$here/adtool.ldif"
slapd -f "$run/slapd.conf" -h ldap://127.0.0.1:10389/
for i in $(seq 50); do
  ldapsearch -x -H ldap://127.0.0.1:10389/ -b dc=adtool,dc=test -s base >/dev/null 2>&1 && exit 0
  sleep 0.2
done
echo "slapd did not answer on 127.0.0.1:10389" >&2
exit 1
