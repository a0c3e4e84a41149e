# Stand-in for the AI providers the agent speaks to: Anthropic (POST /v1/messages), OpenAI-compatible
# (POST /v1/chat/completions) and Gemini (POST /v1beta/models/{m}:generateContent), on 127.0.0.1:18081.
# It answers from the question and the catalogue it is offered: it picks the catalogue query whose
# name the question contains and the dates written in it (as a JSON text, or as a call of the tool
# offered); once a tool result is in the conversation it answers with that result.
import json, re, sys, time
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
    return {"consulta": nome, "parametros": p}

def decidir(system, tools, msgs):
    """msgs: [(papel, tipo, texto)] with tipo 'texto' or 'resultado'. Returns ('texto', s) or ('tool', nome, args)."""
    i = max((k for k, m in enumerate(msgs) if m[0] == "user" and m[1] == "texto"), default=-1)
    pergunta = msgs[i][2] if i >= 0 else ""
    resultados = [m[2] for m in msgs[i + 1:] if m[1] == "resultado"]
    if resultados: return ("texto", "\n".join(resultados))
    catalogo = system + "\n" + "\n".join(t[1] for t in tools)
    cmd = comando(pergunta, catalogo)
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
            elif "functionResponse" in p: msgs.append((papel, "resultado", json.dumps(p["functionResponse"].get("response", {}).get("result", ""), ensure_ascii=False).strip('"')))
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
        elif re.match(r"^/v1beta/models/[^/:]+:generateContent$", self.path): st, r = gemini(corpo, cab)
        else: st, r = 404, {"error": {"message": "not found: " + self.path}}
        b = json.dumps(r, ensure_ascii=False).encode()
        self.send_response(st); self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(b))); self.end_headers(); self.wfile.write(b)

    def log_message(self, *a): pass

ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 18081), H).serve_forever()
