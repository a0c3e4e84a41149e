# Stand-in for the backup monitoring endpoint (the page that BackupMonitoramentoService's
# EndpointMonitorService posts to): takes the form post, records it as one JSON line in
# $BACKUP_ENDPOINT_LOG and answers an empty body (any text in the answer is read as an error),
# or the names of the missing fields when the form lacks some.
import json, os, urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

ARQ = os.environ.get('BACKUP_ENDPOINT_LOG', '/tmp/backup-endpoint/posts.jsonl')
CAMPOS = ('cnpj_cpf', 'data_hora_backup', 'nome_banco', 'tamanho_arquivo', 'link', 'mensagem_erro', 'status')

class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        corpo = self.rfile.read(int(self.headers.get('Content-Length') or 0)).decode('utf-8')
        form = {k: v[0] for k, v in urllib.parse.parse_qs(corpo, keep_blank_values=True).items()}
        faltam = [c for c in CAMPOS if c not in form]
        if not faltam:
            with open(ARQ, 'a') as f:
                f.write(json.dumps(dict(form, caminho=self.path), ensure_ascii=False) + '\n')
        resp = ('campos ausentes: ' + ','.join(faltam) if faltam else '').encode('utf-8')
        self.send_response(200)
        self.send_header('Content-Length', str(len(resp)))
        self.end_headers()
        self.wfile.write(resp)

    def log_message(self, *a):
        pass

os.makedirs(os.path.dirname(ARQ), exist_ok=True)
ThreadingHTTPServer(('127.0.0.1', int(os.environ.get('BACKUP_ENDPOINT_PORT', '18083'))), Handler).serve_forever()
