#!/usr/bin/env python3
# Stands in for the maker's update server (downloads.example): serves an update feed,
# windows-update.json, and its one file under updates/, over HTTP on this machine.
# Nobody here holds the maker's signing key, so the file's signature is 64 zero bytes and
# the app's check refuses the download, as it must.
#   python3 stubs/updates/serve.py VERSION [PORT]
# prints the address to give the app as ALVIVIK_UPDATE_SERVER, then serves until killed.
import base64, datetime, hashlib, http.server, json, sys

class Files(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        body = files.get(self.path)
        self.send_response(200 if body else 404)
        self.send_header("Content-Length", str(len(body or b"")))
        self.end_headers()
        self.wfile.write(body or b"")

version = sys.argv[1]
server = http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2]) if len(sys.argv) > 2 else 0), Files)
address = f"http://127.0.0.1:{server.server_address[1]}/"
release = f"AlviVik {version}\n".encode()
feed = {"version": version, "buildDate": datetime.date.today().isoformat(), "notes": f"AlviVik {version}",
        "files": [{"path": "release.txt", "url": address + "updates/release.txt", "bytes": len(release),
                   "sha256": hashlib.sha256(release).hexdigest(), "signature": base64.b64encode(bytes(64)).decode()}]}
files = {"/windows-update.json": json.dumps(feed).encode(), "/updates/release.txt": release}
print(address, flush=True)
server.serve_forever()
