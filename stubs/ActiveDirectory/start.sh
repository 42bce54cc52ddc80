#!/bin/sh
# Starts the Active Directory stand-in: OpenLDAP slapd on ldap://127.0.0.1:PORT/ with a fresh directory in DATADIR
# for one domain, NetBIOS name DOMAIN (default: this machine's name, which is Environment.UserDomainName under Mono),
# DN DC=<DOMAIN>,DC=local. Returns once slapd answers; stop it with: kill $(cat DATADIR/slapd.pid)
# Usage: start.sh PORT DATADIR [DOMAIN]
set -e
PATH="$PATH:/usr/sbin"
port=$1; data=$2; domain=${3:-$(hostname)}
here=$(cd "$(dirname "$0")" && pwd)
suffix="DC=$domain,DC=local"
mkdir -p "$data/db"
sed -e "s|@HERE@|$here|g; s|@DATA@|$data|g; s|@SUFFIX@|$suffix|g" "$here/slapd.conf" > "$data/slapd.conf"
sed -e "s|@SUFFIX@|$suffix|g; s|@DC@|$domain|g; s|@DOMAIN@|$domain|g" "$here/seed.ldif" > "$data/seed.ldif"
slapadd -q -f "$data/slapd.conf" -l "$data/seed.ldif"
slapd -f "$data/slapd.conf" -h "ldap://127.0.0.1:$port/"
for i in $(seq 100); do
	ldapsearch -x -LLL -H "ldap://127.0.0.1:$port/" -b "$suffix" -s base dn >/dev/null 2>&1 && exit 0
	sleep 0.1
done
echo "slapd did not answer on 127.0.0.1:$port" >&2
exit 1
