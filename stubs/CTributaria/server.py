# Stand-in for the CTributária API called by INTEGRACOES.CTributaria.CTributariaService:
# POST .../auth {login, senha, aud} checks them against CTRIBUTARIA_LOGIN/SENHA/AUD and hands out a
# token; POST .../produtos (Authorization: Bearer <token>) takes a JSON list of products, records
# each one as a JSON line in $CTRIBUTARIA_LOG and answers {"recebidos": n}.
import json, os, secrets
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

ARQ = os.environ.get('CTRIBUTARIA_LOG', '/tmp/ctributaria-stub/produtos.jsonl')
CRED = (os.environ.get('CTRIBUTARIA_LOGIN', 'erp'), os.environ.get('CTRIBUTARIA_SENHA', 'erp123'), os.environ.get('CTRIBUTARIA_AUD', 'ctributaria'))
tokens = set()

class Handler(BaseHTTPRequestHandler):
    def responder(self, codigo, obj):
        b = json.dumps(obj).encode('utf-8')
        self.send_response(codigo)
        self.send_header('Content-Type', 'application/json')
        self.send_header('Content-Length', str(len(b)))
        self.end_headers()
        self.wfile.write(b)

    def do_POST(self):
        try:
            corpo = json.loads(self.rfile.read(int(self.headers.get('Content-Length') or 0)) or b'null')
        except ValueError:
            return self.responder(400, {'erro': 'JSON inválido'})
        if self.path.rstrip('/').endswith('/auth'):
            if not isinstance(corpo, dict) or (corpo.get('login'), corpo.get('senha'), corpo.get('aud')) != CRED:
                return self.responder(401, {'erro': 'credenciais inválidas'})
            token = secrets.token_hex(16)
            tokens.add(token)
            return self.responder(200, {'token': token})
        if self.path.rstrip('/').endswith('/produtos'):
            if self.headers.get('Authorization', '')[7:] not in tokens:
                return self.responder(401, {'erro': 'token inválido'})
            if not isinstance(corpo, list) or any(not isinstance(p, dict) or not p.get('ean') for p in corpo):
                return self.responder(400, {'erro': 'lista de produtos com ean esperada'})
            with open(ARQ, 'a') as f:
                for p in corpo:
                    f.write(json.dumps(p, ensure_ascii=False) + '\n')
            return self.responder(200, {'recebidos': len(corpo)})
        self.responder(404, {'erro': 'caminho desconhecido: ' + self.path})

    def log_message(self, *a):
        pass

os.makedirs(os.path.dirname(ARQ), exist_ok=True)
ThreadingHTTPServer(('127.0.0.1', int(os.environ.get('CTRIBUTARIA_PORT', '18084'))), Handler).serve_forever()
