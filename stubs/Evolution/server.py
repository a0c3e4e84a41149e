# Stand-in for the Evolution API (WhatsApp gateway): POST /message/sendText/{instancia} and
# /message/sendMedia/{instancia} with header apikey; records what it was sent and shows it on
# GET /messages?number=... (for tests; a document with its base64 media). Listens on 127.0.0.1:18080.
import base64, json, os, sys, threading, time, urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

APIKEY = os.environ.get("EVOLUTION_APIKEY", "apikey-evolution-local")
enviadas, trava = [], threading.Lock()

class H(BaseHTTPRequestHandler):
    def responder(self, status, obj):
        b = json.dumps(obj, ensure_ascii=False).encode()
        self.send_response(status); self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(b))); self.end_headers(); self.wfile.write(b)

    def do_GET(self):
        u = urllib.parse.urlparse(self.path); q = urllib.parse.parse_qs(u.query)
        if u.path != "/messages": return self.responder(404, {"error": "not found"})
        num = q.get("number", [None])[0]
        with trava: self.responder(200, [m for m in enviadas if num is None or m["number"] == num])

    def do_POST(self):
        partes = urllib.parse.urlparse(self.path).path.strip("/").split("/")
        corpo = json.loads(self.rfile.read(int(self.headers.get("Content-Length") or 0)) or b"{}")
        if len(partes) != 3 or partes[0] != "message" or partes[1] not in ("sendText", "sendMedia"):
            return self.responder(404, {"error": "not found"})
        if self.headers.get("apikey") != APIKEY: return self.responder(401, {"error": "Unauthorized"})
        inst, num = urllib.parse.unquote(partes[2]), corpo.get("number")
        if not num: return self.responder(400, {"error": "number is required"})
        if partes[1] == "sendText":
            texto = corpo.get("text") or (corpo.get("textMessage") or {}).get("text")
            if texto is None: return self.responder(400, {"error": "text is required"})
            reg = {"instancia": inst, "number": num, "tipo": "texto", "text": texto}
        else:
            m = corpo.get("mediaMessage") or corpo
            dados = base64.b64decode(m.get("media") or "")
            reg = {"instancia": inst, "number": num, "tipo": m.get("mediatype"), "fileName": m.get("fileName"),
                   "caption": m.get("caption"), "bytes": len(dados), "inicio": dados[:5].decode("latin-1"), "media": m.get("media")}
        with trava:
            reg["id"] = "MSG%06d" % (len(enviadas) + 1); enviadas.append(reg)
        self.responder(201, {"key": {"remoteJid": num + "@s.whatsapp.net", "fromMe": True, "id": reg["id"]},
                             "status": "PENDING", "messageTimestamp": int(time.time())})

    def log_message(self, *a): pass

ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 18080), H).serve_forever()
