#!/usr/bin/env python3
# Stand-in for the maker's update download server (download_url in src/JALSAZO_Version.cs).
# It is not the real server: it only serves files from a local folder so that the version
# dialog's latest-version query and download can run on this machine.
#
# Usage: update_server.py PORT FOLDER CERT KEY
# Listens on 127.0.0.1:PORT as an HTTP proxy would: the client, pointed here by
# http_proxy=http://127.0.0.1:PORT, opens a tunnel with "CONNECT tools.example:443", and the
# stand-in answers inside it over TLS with CERT and KEY (a certificate for tools.example that the
# client must trust). "GET /download/<tool>/<file>" is answered with FOLDER/<tool>/<file>, or 404;
# a request outside such a tunnel is refused (403).
import os
import ssl
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote, urlsplit

PREFIX = "/download/"


class Handler(BaseHTTPRequestHandler):
    def do_CONNECT(self):
        self.send_response(200, "Connection established")
        self.end_headers()
        self.wfile.flush()
        self.connection = self.server.tls.wrap_socket(self.connection, server_side=True)
        self.rfile = self.connection.makefile("rb")
        self.wfile = self.connection.makefile("wb")
        self.close_connection = False

    def do_GET(self):
        if not isinstance(self.connection, ssl.SSLSocket):
            self.send_error(403, "downloads are served over TLS only")
            return
        path = unquote(urlsplit(self.path).path)
        parts = path[len(PREFIX):].split("/") if path.startswith(PREFIX) else []
        if len(parts) != 2 or any(p in ("", ".", "..") for p in parts):
            self.send_error(404)
            return
        file_path = os.path.join(self.server.folder, *parts)
        if not os.path.isfile(file_path):
            self.send_error(404)
            return
        with open(file_path, "rb") as f:
            body = f.read()
        self.send_response(200)
        self.send_header("Content-Type", "application/octet-stream")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


def main():
    if len(sys.argv) != 5:
        sys.exit("usage: update_server.py PORT FOLDER CERT KEY")
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    server.folder = os.path.abspath(sys.argv[2])
    server.tls = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    server.tls.load_cert_chain(sys.argv[3], sys.argv[4])
    server.serve_forever()


if __name__ == "__main__":
    main()
