# Stand-in for the AI providers the agent speaks to: Anthropic (POST /v1/messages), OpenAI-compatible
# (POST /v1/chat/completions, POST /v1/images/generations) and Gemini (POST /v1beta/models/{m}:generateContent,
# with responseModalities IMAGE for images), on 127.0.0.1:18081.
# It answers from the question and the catalogue it is offered: it picks the catalogue query whose
# name the question contains, the dates written in it and the parameters its catalogue line names
# (termo, dimensao, ordenar_por, dias, detalhe, nota_*) from the question's words (as a JSON text, or
# as a call of the tool offered; a question asking for an image/art calls the tool taking prompt_arte);
# once a tool result is in the conversation it answers with that result. Images are PNGs drawing the
# prompt's text with a 3x5 bitmap font, on a colour computed from the prompt.
import base64, binascii, json, re, struct, sys, time, unicodedata, zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

def datas(texto):
    out = []
    for a, b in re.findall(r"\b(\d{4}-\d{2}-\d{2})\b|\b(\d{1,2}/\d{1,2}/\d{4})\b", texto):
        if a: out.append(a)
        else:
            d, m, y = b.split("/"); out.append("%s-%02d-%02d" % (y, int(m), int(d)))
    return out

def comando(pergunta, catalogo):
    q = pergunta.lower()
    nomes = sorted(set(re.findall(r"^- ([a-z_]+):", catalogo, re.M)), key=len, reverse=True)
    nome = next((n for n in nomes if re.search(r"\b(%s|%s)\b" % (n, n.replace("_", " ")), q)), None)
    if nome is None: nome = "menu" if re.search(r"\b(menu|ajuda|oi|ol[aá])\b", q) else "nao_entendi"
    p, ds = {}, datas(pergunta)
    if ds: p["data_inicial"] = ds[0]; p["data_final"] = ds[-1]
    n = re.search(r"\btop\s*(\d+)", q)
    if n: p["top_n"] = int(n.group(1))
    if re.search(r"\bpdf\b", q): p["formato"] = "pdf"
    linha = re.search(r"^- %s: (.*)$" % re.escape(nome), catalogo, re.M)
    if linha: p.update(parametros(pergunta, nome, linha.group(1)))
    return {"consulta": nome, "parametros": p}

FILLER = set("a o as os de da do das dos e em no na nos nas um uma para pra por com qual quais quanto quantos quanta quantas "
             "tem temos me meu minha mostre mostra ver sobre favor".split())

def sem_acento(t): return "".join(c for c in unicodedata.normalize("NFD", t) if not unicodedata.combining(c)).lower()

def parametros(pergunta, nome, desc):
    """The parameters the query's catalogue line names, taken from the question's words."""
    q, desc, p = sem_acento(pergunta), sem_acento(desc), {}
    for campo in ("dimensao", "ordenar_por", "detalhe"):
        m = re.search(campo + r": ((?:[a-z_]+(?:, |\|)?)+)", desc)
        vals = re.findall(r"[a-z_]+", m.group(1)) if m else []
        v = next((v for v in vals if re.search(r"\b%ss?\b" % v, q)), None)
        if v: p[campo] = v
    if re.search(r"\bdias\b", desc):
        m = re.search(r"(\d+)\s*dias\b", q)
        if m: p["dias"] = int(m.group(1))
    for campo in re.findall(r"\b(nota_[a-z]+)", desc):  # "numero 123", "serie 1", "modelo 55"; "nota 123" is the number too
        for chave in [campo[5:]] + (["nota"] if campo == "nota_numero" else []):
            m = re.search(r"\b%s\s*(?:n[o\u00ba.]*\s*)?(\d+)" % chave, q)
            if m: p[campo] = m.group(1); break
    if re.search(r"\btermo\b", desc):
        m = re.search(r"(%s|%s)" % (nome, nome.replace("_", " ")), pergunta, re.I)
        depois = [w for w in re.findall(r"[\w-]+", pergunta[m.end():] if m else "") if sem_acento(w) not in FILLER and not w.isdigit()]
        if depois: p["termo"] = " ".join(depois)
    return p

FONTE = dict(zip("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789.,-!?:/%", [
    0x2BED, 0x6BAE, 0x3923, 0x6B6E, 0x79A7, 0x79A4, 0x396B, 0x5BED, 0x7497, 0x126A, 0x5BAD, 0x4927, 0x5FED, 0x6B6D, 0x2B6A,
    0x6BA4, 0x2B73, 0x6BAD, 0x388E, 0x7492, 0x5B6F, 0x5B6A, 0x5BFD, 0x5AAD, 0x5A92, 0x72A7, 0x7B6F, 0x2C97, 0x62A7, 0x628E,
    0x5BC9, 0x798E, 0x39EF, 0x7292, 0x7BEF, 0x7BCE, 0x0002, 0x0014, 0x01C0, 0x2482, 0x6282, 0x0410, 0x12A4, 0x52A5]))

def png(texto, escala=6):
    """A PNG drawing the text (3x5 font, lines of up to 24 characters) on a colour computed from it."""
    palavras, linhas = sem_acento(texto).upper().split(), [""]
    for w in palavras:
        if len(linhas[-1]) + len(w) + 1 > 24 and linhas[-1]: linhas.append("")
        linhas[-1] = (linhas[-1] + " " + w).strip()[:24]
    linhas = linhas[:12]
    larg, alt = (2 + 4 * 24) * escala, (2 + 6 * len(linhas)) * escala
    fundo = bytes(200 + b % 56 for b in zlib.crc32(texto.encode()).to_bytes(4, "big")[:3])
    px = [bytearray(fundo * larg) for _ in range(alt)]
    for l, linha in enumerate(linhas):
        for c, ch in enumerate(linha):
            g = FONTE.get(ch, 0)
            for b in range(15):
                if g >> (14 - b) & 1:
                    x0, y0 = (1 + 4 * c + b % 3) * escala, (1 + 6 * l + b // 3) * escala
                    for y in range(y0, y0 + escala): px[y][3 * x0:3 * (x0 + escala)] = b"\x20\x20\x40" * escala
    bloco = lambda t, d: struct.pack(">I", len(d)) + t + d + struct.pack(">I", binascii.crc32(t + d))
    return (b"\x89PNG\r\n\x1a\n" + bloco(b"IHDR", struct.pack(">IIBBBBB", larg, alt, 8, 2, 0, 0, 0))
            + bloco(b"IDAT", zlib.compress(b"".join(b"\0" + bytes(r) for r in px))) + bloco(b"IEND", b""))

def b64png(texto): return base64.b64encode(png(texto)).decode()

def decidir(system, tools, msgs):
    """msgs: [(papel, tipo, texto)] with tipo 'texto' or 'resultado'. Returns ('texto', s) or ('tool', nome, args)."""
    i = max((k for k, m in enumerate(msgs) if m[0] == "user" and m[1] == "texto"), default=-1)
    pergunta = msgs[i][2] if i >= 0 else ""
    resultados = [m[2] for m in msgs[i + 1:] if m[1] == "resultado"]
    if resultados: return ("texto", "\n".join(resultados))
    catalogo = system + "\n" + "\n".join(t[1] for t in tools)
    cmd = comando(pergunta, catalogo)
    arte = next((t[0] for t in tools if '"prompt_arte"' in t[2]), None)
    m = re.search(r"\b(?:imagem|arte|banner|cartaz|poster)\b\s*(.*)", pergunta, re.I)
    if arte and m:
        titulo = " ".join(w for w in re.findall(r"[\w-]+", m.group(1)) if sem_acento(w) not in FILLER)[:40] or "Imagem"
        return ("tool", arte, {"modo": "arte", "titulo": titulo, "prompt_arte": pergunta})
    if tools:
        if cmd["consulta"] in ("menu", "nao_entendi"): return ("texto", "Não encontrei uma consulta do catálogo para: " + pergunta)
        nome = next((t[0] for t in tools if '"consulta"' in t[2]), tools[0][0])
        return ("tool", nome, cmd)
    return ("texto", json.dumps(cmd, ensure_ascii=False))

def tokens(*textos): return sum(len(str(t).split()) for t in textos)

def texto_blocos(c):
    if isinstance(c, str): return c
    return "\n".join(b.get("text", "") for b in c or [] if b.get("type") == "text")

def anthropic(corpo, cab):
    if not cab.get("x-api-key"): return 401, {"error": {"message": "x-api-key header is required"}}
    msgs = []
    for m in corpo.get("messages", []):
        c = m.get("content")
        for b in ([{"type": "text", "text": c}] if isinstance(c, str) else c):
            if b.get("type") == "text": msgs.append((m["role"], "texto", b["text"]))
            elif b.get("type") == "tool_result": msgs.append((m["role"], "resultado", texto_blocos(b.get("content"))))
    tools = [(t["name"], t.get("description", ""), json.dumps(t.get("input_schema"))) for t in corpo.get("tools", [])]
    r = decidir(corpo.get("system") or "", tools, msgs)
    content = [{"type": "text", "text": r[1]}] if r[0] == "texto" else [{"type": "tool_use", "id": "toolu_%d" % time.time_ns(), "name": r[1], "input": r[2]}]
    return 200, {"id": "msg_%d" % time.time_ns(), "type": "message", "role": "assistant", "model": corpo.get("model"),
                 "content": content, "stop_reason": "end_turn" if r[0] == "texto" else "tool_use",
                 "usage": {"input_tokens": tokens(corpo.get("system"), *[m[2] for m in msgs]), "output_tokens": tokens(json.dumps(content))}}

def openai(corpo, cab):
    system, msgs = "", []
    for m in corpo.get("messages", []):
        if m["role"] == "system": system += texto_blocos(m.get("content"))
        elif m["role"] == "tool": msgs.append(("user", "resultado", m.get("content") or ""))
        elif m.get("content"): msgs.append((m["role"], "texto", texto_blocos(m["content"])))
    tools = [(t["function"]["name"], t["function"].get("description", ""), json.dumps(t["function"].get("parameters"))) for t in corpo.get("tools", [])]
    r = decidir(system, tools, msgs)
    if r[0] == "texto": msg, fim = {"role": "assistant", "content": r[1]}, "stop"
    else: msg, fim = {"role": "assistant", "content": None, "tool_calls": [{"id": "call_%d" % time.time_ns(), "type": "function", "function": {"name": r[1], "arguments": json.dumps(r[2], ensure_ascii=False)}}]}, "tool_calls"
    return 200, {"id": "chatcmpl-%d" % time.time_ns(), "object": "chat.completion", "model": corpo.get("model"),
                 "choices": [{"index": 0, "message": msg, "finish_reason": fim}],
                 "usage": {"prompt_tokens": tokens(system, *[m[2] for m in msgs]), "completion_tokens": tokens(json.dumps(msg))}}

def gemini(corpo, cab):
    if not cab.get("x-goog-api-key"): return 403, {"error": {"message": "API key not valid"}}
    si = corpo.get("system_instruction") or corpo.get("systemInstruction") or {}
    system = "\n".join(p.get("text", "") for p in si.get("parts", []))
    msgs = []
    for c in corpo.get("contents", []):
        papel = "assistant" if c.get("role") == "model" else "user"
        for p in c.get("parts", []):
            if "text" in p: msgs.append((papel, "texto", p["text"]))
            elif "functionResponse" in p: msgs.append((papel, "resultado", str(p["functionResponse"].get("response", {}).get("result", ""))))
    if "IMAGE" in (corpo.get("generationConfig") or {}).get("responseModalities", []):
        pergunta = next((m[2] for m in reversed(msgs) if m[1] == "texto"), "")
        parts = [{"text": "Imagem: " + pergunta}, {"inlineData": {"mimeType": "image/png", "data": b64png(pergunta)}}]
        return 200, {"candidates": [{"content": {"role": "model", "parts": parts}, "finishReason": "STOP"}],
                     "usageMetadata": {"promptTokenCount": tokens(pergunta), "candidatesTokenCount": 1290}}
    tools = [(d["name"], d.get("description", ""), json.dumps(d.get("parameters"))) for t in corpo.get("tools", []) for d in t.get("function_declarations", [])]
    r = decidir(system, tools, msgs)
    part = {"text": r[1]} if r[0] == "texto" else {"functionCall": {"name": r[1], "args": r[2]}}
    return 200, {"candidates": [{"content": {"role": "model", "parts": [part]}, "finishReason": "STOP"}],
                 "usageMetadata": {"promptTokenCount": tokens(system, *[m[2] for m in msgs]), "candidatesTokenCount": tokens(json.dumps(part))}}

class H(BaseHTTPRequestHandler):
    def do_POST(self):
        corpo = json.loads(self.rfile.read(int(self.headers.get("Content-Length") or 0)) or b"{}")
        cab = {k.lower(): v for k, v in self.headers.items()}
        if self.path == "/v1/messages": st, r = anthropic(corpo, cab)
        elif self.path == "/v1/chat/completions": st, r = openai(corpo, cab)
        elif self.path == "/v1/images/generations": st, r = 200, {"created": int(time.time()), "data": [{"b64_json": b64png(corpo.get("prompt") or "")}]}
        elif re.match(r"^/v1beta/models/[^/:]+:generateContent$", self.path): st, r = gemini(corpo, cab)
        else: st, r = 404, {"error": {"message": "not found: " + self.path}}
        b = json.dumps(r, ensure_ascii=False).encode()
        self.send_response(st); self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(b))); self.end_headers(); self.wfile.write(b)

    def log_message(self, *a): pass

ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 18081), H).serve_forever()
