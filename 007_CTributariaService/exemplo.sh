#!/bin/bash
# Sample rows for `bash start.sh ctributaria` (run after the stand-ins are up): creates, through the SQL Server
# stand-in, erp_ctributaria (connection "a" of App.config) and, when it has no products, gives company 1 the
# CTributária settings (stubs/CTributaria) and three products, two of them sold in the last 12 months.
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
export SQLSTANDIN_PG=${SQLSTANDIN_PG:-"Host=127.0.0.1;Port=5433;Username=postgres;Max Auto Prepare=0"}
mono "$ROOT/stubs/SqlServer/bin/Debug/net48/SqlServer.exe" --create erp_ctributaria > /dev/null
psql -h 127.0.0.1 -p ${SQLSTANDIN_PGPORT:-5433} -U postgres -d erp_ctributaria -q -v ON_ERROR_STOP=1 <<'SQL'
DO $$ BEGIN
IF NOT EXISTS (SELECT 1 FROM produto) THEN
  DELETE FROM config WHERE empresa_id = 1 AND parametro IN ('ctributaria_habilitar', 'url_ctributaria', 'aud_ctributaria', 'login_ctributaria', 'senha_ctributaria', 'timeout_ctributaria');
  INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('ctributaria_habilitar', 'S', 1), ('url_ctributaria', 'http://127.0.0.1:18084/api', 1),
    ('aud_ctributaria', 'ctributaria', 1), ('login_ctributaria', 'erp', 1), ('senha_ctributaria', 'erp123', 1), ('timeout_ctributaria', '30', 1);
  INSERT INTO aliquota_ecf (aliquota_ecf_id, nome_aliquota_ecf, cod_cst, icms, reducao_base_calculo) OVERRIDING SYSTEM VALUE VALUES (1, 'T18', '00', 18, 0);
  INSERT INTO tipo_piscofins (tipo_piscofins_id, nome_tipo) OVERRIDING SYSTEM VALUE VALUES (1, 'TRIBUTADO');
  INSERT INTO produto (produto_id, ean_principal, nome_produto, ncm, inativo, data_cadastro) OVERRIDING SYSTEM VALUE
    VALUES (1, '7891000100103', 'ARROZ 5KG', '10063021', 'N', now() - interval '2 years'), (2, '7891000100202', 'FEIJAO 1KG', '07133319', 'N', now() - interval '2 years'),
           (3, '7891000100301', 'ACUCAR 1KG', '17019900', 'N', now() - interval '2 years');
  INSERT INTO produto_custo (produto_id, empresa_id, aliquota_ecf_id, tipo_piscofins_id) SELECT produto_id, 1, 1, 1 FROM produto;
  INSERT INTO nf_saida (nf_saida_id, empresa_id, status_nf_saida, data_saida) OVERRIDING SYSTEM VALUE VALUES (1, 1, 'F', now() - interval '1 month');
  INSERT INTO nf_saida_itens (nf_saida_id, produto_id) VALUES (1, 1), (1, 2);
END IF; END $$;
SQL
