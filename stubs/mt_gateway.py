#!/usr/bin/env python3
# Stand-in for the SMS gateway's HTTP MT (message submit) interface, which the real gateway
# serves and this machine lacks. It records each submitted message and lists them at GET /messages.
import json, os, time
from http.server import HTTPServer, BaseHTTPRequestHandler
from urllib.parse import urlsplit, parse_qs

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
LOG = os.environ.get("STUB_LOG") or os.path.join(ROOT, "run", "mt_messages.jsonl")
PORT = int(os.environ.get("STUB_PORT", "8090"))
counter = 0


class Handler(BaseHTTPRequestHandler):
    def reply(self, code, obj):
        body = json.dumps(obj, ensure_ascii=False, separators=(",", ":")).encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def submit(self, query):
        global counter
        f = parse_qs(query, encoding="utf-8")
        if not f.get("mobile") or not f.get("content"):
            return self.reply(200, {"result": 1, "desc": "missing mobile or content"})
        msg = {"mobile": f["mobile"][0], "content": f["content"][0],
               "time": time.strftime("%Y-%m-%d %H:%M:%S")}
        os.makedirs(os.path.dirname(os.path.abspath(LOG)), exist_ok=True)
        with open(LOG, "a", encoding="utf-8") as out:
            out.write(json.dumps(msg, ensure_ascii=False, separators=(",", ":")) + "\n")
        counter += 1
        self.reply(200, {"result": 0, "desc": "success", "msgid": str(counter)})

    def do_GET(self):
        if urlsplit(self.path).path == "/messages":
            msgs = []
            if os.path.exists(LOG):
                with open(LOG, encoding="utf-8") as f:
                    msgs = [json.loads(l) for l in f if l.strip()]
            return self.reply(200, msgs)
        self.reply(404, {"result": 1, "desc": "not found"})

    def do_POST(self):
        if urlsplit(self.path).path != "/mt":
            return self.reply(404, {"result": 1, "desc": "not found"})
        n = int(self.headers.get("Content-Length") or 0)
        self.submit(self.rfile.read(n).decode("utf-8"))


HTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
