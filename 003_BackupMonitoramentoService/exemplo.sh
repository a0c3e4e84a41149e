#!/bin/bash
# Sample rows for `bash start.sh backup` (run after the stand-ins are up): creates, through the SQL Server
# stand-in, the central database erp_backup_central (CentralDb of App.config) and erp_backup_exemplo, and
# gives the central one its backup_configuracao row (Azurite, stubs/BackupEndpoint) and its backup_empresa
# rows (both databases, dumped under /tmp/backupmonitoramento/Backups, a cycle a minute) when it has none.
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
export SQLSTANDIN_PG=${SQLSTANDIN_PG:-"Host=127.0.0.1;Port=5433;Username=postgres;Max Auto Prepare=0"}
for db in erp_backup_central erp_backup_exemplo; do mono "$ROOT/stubs/SqlServer/bin/Debug/net48/SqlServer.exe" --create $db > /dev/null; done
psql -h 127.0.0.1 -p ${SQLSTANDIN_PGPORT:-5433} -U postgres -d erp_backup_central -q -v ON_ERROR_STOP=1 <<'SQL'
INSERT INTO backup_configuracao (azure_ativo, storage_account_name, storage_account_key, container_name, endpoint_monitoramento)
SELECT 1, 'devstoreaccount1', 'Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==;BlobEndpoint=http://127.0.0.1:10000/devstoreaccount1',
       'backups', 'http://127.0.0.1:18083/atualizar_backup_clientes'
WHERE NOT EXISTS (SELECT 1 FROM backup_configuracao);
INSERT INTO backup_empresa (cnpj, nome_banco, servidor, usuario, senha, pasta_local, compactar_zip, dias_retencao, ativo, empresa_id, intervalo_minutos)
SELECT '11222333000181', b.nome, '127.0.0.1,1433', 'sa', 'teste', '/tmp/backupmonitoramento/Backups', b.zip, 7, 1, 1, 1
FROM (VALUES ('erp_backup_central', 1), ('erp_backup_exemplo', 0)) AS b(nome, zip)
WHERE NOT EXISTS (SELECT 1 FROM backup_empresa);
SQL
