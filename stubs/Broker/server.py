# Stand-in for the cloud broker (VPS) of the WhatsApp agent's cloud mode, on 127.0.0.1:18082:
# POST /connector/register (authorised numbers of a client), GET /connector/poll (long poll for the
# next job of the client), POST /connector/result (the job's answer). For tests: POST /connector/job
# {cliente, telefone, texto} queues a question, only from a registered number; GET
# /connector/result?jobId= shows the answer posted for it. Every connector call needs ?token=.
import json, os, sys, threading, urllib.parse, uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

TOKEN = os.environ.get("BROKER_TOKEN", "token-broker-local")
numeros, filas, resultados = {}, {}, {}
cond = threading.Condition()

class H(BaseHTTPRequestHandler):
    def responder(self, status, obj=None):
        b = b"" if obj is None else json.dumps(obj, ensure_ascii=False).encode()
        self.send_response(status); self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(b))); self.end_headers(); self.wfile.write(b)

    def entrada(self):
        u = urllib.parse.urlparse(self.path)
        q = {k: v[0] for k, v in urllib.parse.parse_qs(u.query).items()}
        n = int(self.headers.get("Content-Length") or 0)
        return u.path, q, (json.loads(self.rfile.read(n)) if n else {})

    def do_GET(self):
        caminho, q, _ = self.entrada()
        if caminho == "/connector/result":
            with cond: r = resultados.get(q.get("jobId"))
            return self.responder(200, r) if r else self.responder(404, {"erro": "sem resultado"})
        if caminho != "/connector/poll": return self.responder(404, {"erro": "não encontrado"})
        if q.get("token") != TOKEN: return self.responder(401, {"erro": "token inválido"})
        cli = q.get("cliente", "")
        with cond:
            cond.wait_for(lambda: filas.get(cli), timeout=min(float(q.get("timeout", 30)), 60))
            job = filas[cli].pop(0) if filas.get(cli) else None
        self.responder(200, job) if job else self.responder(204)

    def do_POST(self):
        caminho, q, corpo = self.entrada()
        with cond:
            if caminho == "/connector/job":
                cli, tel = corpo.get("cliente", ""), "".join(c for c in corpo.get("telefone", "") if c.isdigit())
                if tel not in numeros.get(cli, []): return self.responder(403, {"erro": "número não autorizado"})
                job = {"jobId": uuid.uuid4().hex, "telefone": tel, "texto": corpo.get("texto", "")}
                filas.setdefault(cli, []).append(job); cond.notify_all()
                return self.responder(200, {"jobId": job["jobId"]})
            if q.get("token") != TOKEN: return self.responder(401, {"erro": "token inválido"})
            if caminho == "/connector/register":
                numeros[corpo.get("cliente", "")] = list(corpo.get("numeros") or [])
                return self.responder(200, {"ok": True, "numeros": len(numeros[corpo.get("cliente", "")])})
            if caminho == "/connector/result":
                if not corpo.get("jobId"): return self.responder(400, {"erro": "jobId ausente"})
                resultados[corpo["jobId"]] = corpo
                return self.responder(200, {"ok": True})
        self.responder(404, {"erro": "não encontrado"})

    def log_message(self, *a): pass

ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 18082), H).serve_forever()
