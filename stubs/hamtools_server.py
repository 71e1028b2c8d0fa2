#!/usr/bin/python3
"""Stand-in for the maker's web service (hamtools.example, www.hamtools.example,
updates.example), plain HTTP on this machine.

/hamtools/optout/getoptout.php answers the opt-out list of data/optout.txt (one call a line) as
JSON [{"COL_CALLSIGN": "..."}]; any other path is a file under data/www, such as the version
files /hamtools/versionfile*.xml that the About windows read.
"""
import json
import os
import sys
from http.server import ThreadingHTTPServer, BaseHTTPRequestHandler
from urllib.parse import urlsplit

HERE = os.path.dirname(os.path.abspath(__file__))
WWW = os.path.join(HERE, "data", "www")


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        path = urlsplit(self.path).path
        if path.endswith("/optout/getoptout.php"):
            with open(os.path.join(HERE, "data", "optout.txt"), encoding="utf-8") as f:
                calls = [line.strip() for line in f if line.strip()]
            self.answer(200, "application/json", json.dumps([{"COL_CALLSIGN": c} for c in calls]).encode())
            return
        file = os.path.normpath(os.path.join(WWW, path.lstrip("/")))
        if file.startswith(WWW) and os.path.isfile(file):
            with open(file, "rb") as f:
                self.answer(200, "text/xml" if file.endswith(".xml") else "text/plain", f.read())
        else:
            self.answer(404, "text/plain", b"not found")

    def answer(self, status, content_type, data):
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, fmt, *args):
        sys.stderr.write("hamtools stand-in: " + (fmt % args) + "\n")


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 80
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
