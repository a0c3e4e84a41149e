-- 099_dados_iniciais.sql: rows a fresh installation needs before any program starts: company 1
-- (with its city and state, which EmpresaDAO joins), country 1058 (which PessoaDAO joins), company
-- 1's stock location 1, user login 1 with its person, and company 1's config rows: the parameters
-- the code reads or updates in place by name, and the settings UteisForms.ConfiguracoesSistema
-- loads into the static members of ConfiguracaoSistema (parameter name = member name, case and '_'
-- ignored) with neutral values.

INSERT INTO estado (estado_id, sigla_estado, aliquota_interestadual) VALUES (35, 'SP', 12)
GO
INSERT INTO cidade (cod_cidade, nome_cidade, estado) VALUES ('3550308', 'SAO PAULO', 'SP')
GO
INSERT INTO pais (pais_id, nome_pais) VALUES (1058, 'BRASIL')
GO
SET IDENTITY_INSERT empresa ON
GO
INSERT INTO empresa (empresa_id, nome_empresa, razao_social, cnpj, ie, logradouro, numero, bairro, cep, codibge, email, telefone, nfe_versaomanual, nfe_ambiente, nfe_timeout, danfe_imprimirduplicatas, ind_perfil, ind_ativ, bloquear_venda_nfce, numeroinicial, serie, inativa, usuario_cadastro_id)
VALUES (1, 'EMPRESA PADRAO', 'EMPRESA PADRAO LTDA', '11222333000181', '111222333444', 'RUA PRINCIPAL', '100', 'CENTRO', '01001000', '3550308', 'contato@empresa.local', '1130000000', '4.00', '2', '30000', 'S', 0, 1, 'N', 1, '1', 'N', 1)
GO
SET IDENTITY_INSERT empresa OFF
GO
SET IDENTITY_INSERT local_estoque ON
GO
INSERT INTO local_estoque (local_estoque_id, nome, empresa_id, usuario_cadastro_id) VALUES (1, 'LOJA', 1, 1)
GO
SET IDENTITY_INSERT local_estoque OFF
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
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('ir_debito', '0', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('contribuicao_social', '0', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('despesa_operacional', '0', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('dre_despesas_origem_cp', 'N', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('plano_conta_cmv', '', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('plano_conta_devolucao_venda', '', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('plano_conta_perdas', '', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('data_hora_ultimo_backup', '', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('data_hora_ultimo_backup_nuvem', '', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('secret_key_mercafacil', '', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('token_mercafacil', '', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('tipo_emissao_nfe', '1', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('tipo_empresa', '0', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('id_local_estoque_saida', '1', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('id_local_estoque_orcamento', '1', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('locais_estoque_adicionais_saida', '', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('qtde_notas_carga_rapida', '50', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('produto_uso_movimentar_estoque', 'N', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('carga_produto_ativos_off', 'N', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('valor_couvert', '0', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('cardapio_id_pizza_pequena', '0', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('cardapio_id_pizza_media', '0', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('cardapio_id_pizza_grande', '0', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('ctributaria_habilitar', 'N', 1);
INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('timeout_ctributaria', '30', 1);
GO
