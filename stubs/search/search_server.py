#!/usr/bin/env python3
"""Stand-in for the Google and Yahoo image search servers that ImageGeter's presets use
(www.google.co.jp, image.search.yahoo.co.jp). It searches a local folder for file names
containing every word of the query and serves those files:
  /search?q=WORDS  Google result page: links /url?q=<file url>&amp;sa=U
  /search?p=WORDS  Yahoo image result page: <img rel="...**<file url>">
  /files/<path>    a file of the folder, linked from FILES_HOST (same port): not a search host, as on real pages
Usage: python3 search_server.py FOLDER [PORT]   (listens on 127.0.0.1, port 80 by default)
"""
import html, mimetypes, os, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, quote, unquote, urlsplit

ROOT = os.path.abspath(sys.argv[1] if len(sys.argv) > 1 else ".")
FILES_HOST = "search-files.test"


def find(query):
    words = query.lower().split()
    for folder, _, names in os.walk(ROOT):
        for name in sorted(names):
            if words and all(w in name.lower() for w in words):
                yield os.path.relpath(os.path.join(folder, name), ROOT).replace(os.sep, "/")


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def do_GET(self):
        url = urlsplit(self.path)
        args = parse_qs(url.query)
        port = self.headers.get("Host", "").partition(":")[2]
        base = "http://" + FILES_HOST + (":" + port if port else "") + "/files/"
        if url.path == "/search" and ("q" in args or "p" in args):
            google = "q" in args
            query = (args["q"] if google else args["p"])[0]
            items = []
            for path in find(query):
                link, text = base + quote(path), html.escape(path)
                if google:
                    items.append('<a href="/url?q=%s&amp;sa=U">%s</a><br>' % (link, text))
                else:
                    items.append('<a href="%s"><img src="/files/%s" rel="sr|**%s"></a>' % (link, quote(path), link))
            body = "<html><head><title>%s</title></head><body>%s</body></html>" % (html.escape(query), "\n".join(items))
            return self.send(200, "text/html; charset=utf-8", body.encode("utf-8"))
        path = os.path.abspath(os.path.join(ROOT, unquote(url.path[len("/files/"):])))
        if url.path.startswith("/files/") and path.startswith(ROOT + os.sep) and os.path.isfile(path):
            with open(path, "rb") as f:
                return self.send(200, mimetypes.guess_type(path)[0] or "application/octet-stream", f.read())
        self.send(404, "text/plain", b"not found")

    def send(self, status, kind, data):
        self.send_response(status)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2]) if len(sys.argv) > 2 else 80), Handler).serve_forever()
