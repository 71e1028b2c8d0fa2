#!/usr/bin/python3
"""Stand-in for the QRZ XML service (xmldata.qrz.com/xml/current/, www.qrz.com/xml) and for
QRZCQ (qrzcq.com/xml), served over HTTPS on this machine.

?username=U;password=P logs an account of data/qrz_accounts.csv in and answers a session key,
or a Session Error; ?s=KEY;callsign=C answers the station's row of data/qrz_stations.csv, or a
Session Error for an unknown call or key. Keys are shared by all three names, as the clients
log in on one and look up on another. The document root is QRZCQDatabase for qrzcq.com.
"""
import csv
import os
import secrets
import ssl
import sys
import threading
from http.server import ThreadingHTTPServer, BaseHTTPRequestHandler
from urllib.parse import unquote_plus, urlsplit
from xml.sax.saxutils import escape

HERE = os.path.dirname(os.path.abspath(__file__))
FIELDS = ["call", "fname", "name", "addr1", "addr2", "state", "zip", "country", "grid",
          "cqzone", "ituzone", "lat", "lon", "email", "qslmgr"]
SESSIONS = {}
LOCK = threading.Lock()


def load(name):
    with open(os.path.join(HERE, "data", name), newline="", encoding="utf-8") as f:
        return list(csv.DictReader(f))


def parse_query(query):
    """The clients join parameters with ';' (and sometimes '&'), values URL-encoded or not."""
    params = {}
    for part in query.replace("&", ";").split(";"):
        if "=" in part:
            key, value = part.split("=", 1)
            params[key.lower()] = unquote_plus(value)
    return params


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        root = "QRZCQDatabase" if "qrzcq" in (self.headers.get("Host") or "") else "QRZDatabase"
        params = parse_query(urlsplit(self.path).query)
        if "username" in params:
            body = self.login(params.get("username", ""), params.get("password", ""))
        elif "s" in params:
            body = self.lookup(params["s"], params.get("callsign", ""))
        else:
            body = "<Session><Error>Invalid request</Error></Session>"
        data = ('<?xml version="1.0" encoding="utf-8" ?>\n<%s version="1.34">%s</%s>\n'
                % (root, body, root)).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def login(self, username, password):
        for account in load("qrz_accounts.csv"):
            if account["username"].upper() == username.upper() and account["password"] == password:
                key = secrets.token_hex(16)
                with LOCK:
                    SESSIONS[key] = account["username"].upper()
                return "<Session><Key>%s</Key><Count>0</Count></Session>" % key
        return "<Session><Error>Username/password incorrect</Error></Session>"

    def lookup(self, key, call):
        with LOCK:
            known = key in SESSIONS
        if not known:
            return "<Session><Error>Session Timeout</Error></Session>"
        for station in load("qrz_stations.csv"):
            if station["call"].upper() == call.upper():
                row = "".join("<%s>%s</%s>" % (f, escape(station[f]), f) for f in FIELDS if station.get(f))
                return "<Callsign>%s</Callsign><Session><Key>%s</Key></Session>" % (row, key)
        return "<Session><Error>Not found: %s</Error><Key>%s</Key></Session>" % (escape(call), key)

    def log_message(self, fmt, *args):
        sys.stderr.write("qrz stand-in: " + (fmt % args) + "\n")


if __name__ == "__main__":
    cert, keyfile, port = sys.argv[1], sys.argv[2], int(sys.argv[3]) if len(sys.argv) > 3 else 443
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(cert, keyfile)
    server.socket = context.wrap_socket(server.socket, server_side=True)
    server.serve_forever()
