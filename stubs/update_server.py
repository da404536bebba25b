#!/usr/bin/env python3
# Stand-in for the maker's update download server (download_url in src/JALSAZO_Version.cs).
# It is not the real server: it only serves files from a local folder so that the version
# dialog's latest-version query and download can run on this machine.
#
# Usage: update_server.py PORT FOLDER
# Listens on 127.0.0.1:PORT as an HTTP proxy would: the client, pointed here by
# http_proxy=http://127.0.0.1:PORT, sends absolute-URL request lines such as
# "GET http://tools.example/download/<tool>/<file>". The reply is FOLDER/<tool>/<file>, or 404.
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote, urlsplit

PREFIX = "/download/"


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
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
    if len(sys.argv) != 3:
        sys.exit("usage: update_server.py PORT FOLDER")
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    server.folder = os.path.abspath(sys.argv[2])
    server.serve_forever()


if __name__ == "__main__":
    main()
