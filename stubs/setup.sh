#!/usr/bin/env bash
# Installs and starts the stand-ins that the tests and a manual run of the programs need:
# MariaDB with the HRD stand-in logbook, the QRZ/QRZCQ XML service (HTTPS), the maker's web
# service (HTTP) and the SMTP server. Safe to run again: what is there and running is left as it is.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
state=/var/lib/hamradio-stubs
hosts="xmldata.qrz.com www.qrz.com qrzcq.com hamtools.example www.hamtools.example updates.example"

# --- packages -------------------------------------------------------------------------------
packages="mono-complete libgdiplus mariadb-server python3-aiosmtpd openssl ca-certificates"
missing=""
for p in $packages; do
  dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi
mkdir -p "$state"

# --- names of the stand-in servers point at this machine ------------------------------------
grep -q "hamradio stand-ins" /etc/hosts || echo "127.0.0.1 $hosts # hamradio stand-ins" >> /etc/hosts

# --- a local CA and a certificate for the HTTPS names, trusted by the system and by Mono ------
if [ ! -f "$state/server.crt" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=Hamradio stand-in CA" \
    -keyout "$state/ca.key" -out "$state/ca.crt" 2>/dev/null
  openssl req -newkey rsa:2048 -nodes -subj "/CN=xmldata.qrz.com" \
    -keyout "$state/server.key" -out "$state/server.csr" 2>/dev/null
  printf 'subjectAltName=DNS:xmldata.qrz.com,DNS:www.qrz.com,DNS:qrzcq.com\nextendedKeyUsage=serverAuth\n' > "$state/san.ext"
  openssl x509 -req -in "$state/server.csr" -CA "$state/ca.crt" -CAkey "$state/ca.key" -CAcreateserial \
    -days 3650 -extfile "$state/san.ext" -out "$state/server.crt" 2>/dev/null
  rm -f "$state/mono-synced"
fi
if [ ! -f "$state/mono-synced" ]; then
  cp "$state/ca.crt" /usr/local/share/ca-certificates/hamradio-stand-in-ca.crt
  update-ca-certificates >/dev/null 2>&1
  cert-sync --quiet /etc/ssl/certs/ca-certificates.crt >/dev/null 2>&1
  touch "$state/mono-synced"
fi

port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
wait_port() {
  for _ in $(seq 1 60); do port_open "$1" && return 0; sleep 0.5; done
  echo "stand-in on port $1 did not start, see $state/*.log" >&2; return 1
}

# --- MariaDB: the HRD logbook ---------------------------------------------------------------
if ! mysqladmin ping --silent >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  setsid mysqld_safe --bind-address=127.0.0.1 >"$state/mariadb.log" 2>&1 < /dev/null &
  for _ in $(seq 1 60); do mysqladmin ping --silent >/dev/null 2>&1 && break; sleep 0.5; done
fi
mysql -uroot <<'SQL'
CREATE DATABASE IF NOT EXISTS HRD;
CREATE USER IF NOT EXISTS 'hrd'@'localhost' IDENTIFIED BY 'hrdpass';
CREATE USER IF NOT EXISTS 'hrd'@'127.0.0.1' IDENTIFIED BY 'hrdpass';
GRANT ALL PRIVILEGES ON HRD.* TO 'hrd'@'localhost';
GRANT ALL PRIVILEGES ON HRD.* TO 'hrd'@'127.0.0.1';
FLUSH PRIVILEGES;
SQL
mysql -uroot HRD < "$here/hrd_mariadb.sql"

# --- the QRZ / QRZCQ XML service, the maker's web service and the SMTP server ---------------
if ! port_open 443; then
  setsid /usr/bin/python3 "$here/qrz_server.py" "$state/server.crt" "$state/server.key" 443 >"$state/qrz.log" 2>&1 < /dev/null &
fi
if ! port_open 80; then
  setsid /usr/bin/python3 "$here/hamtools_server.py" 80 >"$state/hamtools.log" 2>&1 < /dev/null &
fi
if ! port_open 2525; then
  setsid /usr/bin/python3 "$here/smtp_server.py" 127.0.0.1 2525 hamradio smtppass "$state/mail" >"$state/smtp.log" 2>&1 < /dev/null &
fi
# the same SMTP server with STARTTLS, its certificate naming the QRZ hosts and not 127.0.0.1
if ! port_open 2526; then
  setsid /usr/bin/python3 "$here/smtp_server.py" 127.0.0.1 2526 hamradio smtppass "$state/mail" "$state/server.crt" "$state/server.key" >"$state/smtp-tls.log" 2>&1 < /dev/null &
fi
wait_port 443 && wait_port 80 && wait_port 2525 && wait_port 2526
echo "stand-ins ready: QRZ/QRZCQ https :443, hamtools http :80, SMTP 127.0.0.1:2525 (STARTTLS :2526, mail in $state/mail), MariaDB HRD :3306"
