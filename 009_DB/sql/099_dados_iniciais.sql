-- 099_dados_iniciais.sql: rows a fresh installation needs before any program starts:
-- company 1 (with its city and state, which EmpresaDAO joins), the config rows the code reads
-- or updates in place for that company, and user login 1 with its person.

INSERT INTO estado (estado_id, sigla_estado, aliquota_interestadual) VALUES (35, 'SP', 12)
GO
INSERT INTO cidade (cod_cidade, nome_cidade, estado) VALUES ('3550308', 'SAO PAULO', 'SP')
GO
SET IDENTITY_INSERT empresa ON
GO
INSERT INTO empresa (empresa_id, nome_empresa, razao_social, cnpj, ie, logradouro, numero, bairro, cep, codibge, email, telefone, nfe_versaomanual, nfe_ambiente, nfe_timeout, danfe_imprimirduplicatas, ind_perfil, ind_ativ, bloquear_venda_nfce, numeroinicial, serie, inativa, usuario_cadastro_id)
VALUES (1, 'EMPRESA PADRAO', 'EMPRESA PADRAO LTDA', '11222333000181', '111222333444', 'RUA PRINCIPAL', '100', 'CENTRO', '01001000', '3550308', 'contato@empresa.local', '1130000000', '4.00', '2', '30000', 'S', 0, 1, 'N', 1, '1', 'N', 1)
GO
SET IDENTITY_INSERT empresa OFF
GO
SET IDENTITY_INSERT pessoa ON
GO
INSERT INTO pessoa (pessoa_id, nome_pessoa, razao_social, tipo_cliente, tipo_funcionario, tipo_fornecedor, tipo_fabricante, tipo_transportador, tipo_emitente, tipo_vendedor, tipo_tecnico, tipo_entregador, inativo, empresa_id, usuario_cadastro_id)
VALUES (1, 'ADMINISTRADOR', 'ADMINISTRADOR', 'N', 'S', 'N', 'N', 'N', 'N', 'N', 'N', 'N', 'N', 1, 1)
GO
SET IDENTITY_INSERT pessoa OFF
GO
SET IDENTITY_INSERT login ON
GO
INSERT INTO login (login_id, pessoa_id, nome_login, senha, supervisor, operador, administrador, inativo, grupo_usuario_retaguarda_id, grupo_usuario_nfce_id, grupo_usuario_pdv_id, grupo_usuario_restaurante_id)
VALUES (1, 1, 'ADMIN', 'A6p/mwak7ks=', 'S', 'S', 'S', 'N', 0, 0, 0, 0)
GO
SET IDENTITY_INSERT login OFF
GO
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('validade_produto', 'N', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('dre_despesas_origem_cp', 'N', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('plano_conta_cmv', '', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('plano_conta_devolucao_venda', '', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('plano_conta_perdas', '', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('data_hora_ultimo_backup', '', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('data_hora_ultimo_backup_nuvem', '', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('secret_key_mercafacil', '', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('token_mercafacil', '', 1);
GO
