#!/usr/bin/python3
"""Stand-in for the SMTP server the QSL e-mails go through (aiosmtpd, Debian's python3-aiosmtpd).

Offers AUTH PLAIN and LOGIN without TLS (and STARTTLS when started with a certificate and its
key), accepts only the user and password it was started with, and stores every message it accepts as an .eml file in the store folder, its envelope recipients
in an X-Envelope-To header, so a run can read what was sent, to whom, attachments included.
usage: smtp_server.py HOST PORT USER PASSWORD STORE_DIR [CERT KEY]
"""
import os
import ssl
import sys
import time
import itertools
from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult, LoginPassword

HOST, PORT, USER, PASSWORD, STORE = sys.argv[1], int(sys.argv[2]), sys.argv[3], sys.argv[4], sys.argv[5]
COUNTER = itertools.count(1)


def authenticator(server, session, envelope, mechanism, auth_data):
    ok = isinstance(auth_data, LoginPassword) and \
        auth_data.login.decode() == USER and auth_data.password.decode() == PASSWORD
    # handled=False lets the server answer 535 itself on a refusal
    return AuthResult(success=ok, handled=False)


class Store:
    async def handle_DATA(self, server, session, envelope):
        name = "%d_%04d.eml" % (int(time.time() * 1000), next(COUNTER))
        with open(os.path.join(STORE, name), "wb") as f:
            # the envelope's recipients, Bcc included, go first as a header of their own
            f.write(("X-Envelope-To: %s\r\n" % ", ".join(envelope.rcpt_tos)).encode())
            f.write(envelope.original_content or envelope.content)
        return "250 Message accepted for delivery"


if __name__ == "__main__":
    os.makedirs(STORE, exist_ok=True)
    tls = None
    if len(sys.argv) > 7:
        tls = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
        tls.load_cert_chain(sys.argv[6], sys.argv[7])
    controller = Controller(Store(), hostname=HOST, port=PORT, authenticator=authenticator,
                            auth_required=True, auth_require_tls=False, tls_context=tls)
    controller.start()
    try:
        while True:
            time.sleep(3600)
    finally:
        controller.stop()
