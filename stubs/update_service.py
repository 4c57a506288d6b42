#!/usr/bin/env python3
"""Stand-in for the vendor's update web service (PMOR2WS/UpdateService.asmx), which can't be had here.
Usage: update_service.py PORT FOLDER. On 127.0.0.1:PORT it answers the SOAP call CheckForUpdate(version):
true and the download URL when FOLDER holds a file whose name carries a newer version, else false;
and it serves the files of FOLDER."""
import html, http.server, os, re, sys

port, folder = int(sys.argv[1]), sys.argv[2]


def version(text):
    return tuple(int(part) for part in text.split('.'))


class Handler(http.server.BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def do_POST(self):
        body = self.rfile.read(int(self.headers['Content-Length'])).decode()
        asked = version(re.search(r'<version>([\d.]+)</version>', body).group(1))
        updates = [(version(m.group(1)), name) for name in os.listdir(folder) for m in [re.search(r'(\d+(?:\.\d+)+)', name)] if m]
        newest = max(updates, default=((), None))
        url = 'http://127.0.0.1:%d/%s' % (port, newest[1]) if newest[0] > asked else ''
        self.reply(200, 'text/xml; charset=utf-8', (
            '<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/"><soap:Body>'
            '<CheckForUpdateResponse xmlns="http://tempuri.org/"><CheckForUpdateResult>%s</CheckForUpdateResult><url>%s</url>'
            '</CheckForUpdateResponse></soap:Body></soap:Envelope>' % (str(bool(url)).lower(), html.escape(url))).encode())

    def do_GET(self):
        path = os.path.join(folder, os.path.basename(self.path))
        if os.path.isfile(path):
            with open(path, 'rb') as f:
                self.reply(200, 'application/octet-stream', f.read())
        else:
            self.reply(404, 'text/plain', b'not found')

    def reply(self, code, kind, data):
        self.send_response(code)
        self.send_header('Content-Type', kind)
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)


http.server.HTTPServer(('127.0.0.1', port), Handler).serve_forever()
