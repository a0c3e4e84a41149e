#!/usr/bin/env bash
# Sample sources for the migration tool (run by start.sh after the stand-ins): one small table set
# (grupos, clientes, mercadorias, receber, fornecedores, pagar) in each source the App.config names,
# and a Configuracoes.xml next to the exe with one saved program per source kind.
# SQL Server: catalog origem_sqlserver of the stand-in (its PostgreSQL cluster, 127.0.0.1:5433);
# PostgreSQL: origem_postgres on the same cluster. Firebird and MariaDB only where installed.
set -e
cd "$(dirname "$0")"
export PGOPTIONS="-c client_min_messages=error"
PSQL="psql -h 127.0.0.1 -p 5433 -U postgres -v ON_ERROR_STOP=1 -q"

# dados BASE NOME DROP: the source rows, ids BASE+n, one statement a line (valid in all four dialects).
dados() {
  local b=$1 n=$2 d=$3
  for t in grupos clientes mercadorias receber fornecedores pagar; do [ -n "$d" ] && echo "DROP TABLE IF EXISTS $t;"; done
  local pes="codcliente varchar(10), nome varchar(60), empresa varchar(60), endereco varchar(60), numero varchar(10), bairro varchar(40), codcidade varchar(10), uf varchar(2), cep varchar(10), tel_comercial varchar(20), pai varchar(60), mae varchar(60), cpfcnpj varchar(20), ie varchar(20), limcliente varchar(10)"
  local con="codcliente integer, n_document varchar(20), vencimento date, emissao date, valor numeric(12,2), valorpago numeric(12,2), datapagto date"
  cat <<SQL
CREATE TABLE grupos (codgrupo integer, descricao varchar(60));
CREATE TABLE clientes ($pes);
CREATE TABLE fornecedores ($pes);
CREATE TABLE mercadorias (codigo varchar(14), codinterno integer, descricao varchar(60), un_medida varchar(6), referencia varchar(20), aliquota varchar(6), exportar_balanca varchar(1), ncm varchar(8), preco_vend numeric(12,2), preco_cust numeric(12,2), codgrupo integer);
CREATE TABLE receber ($con);
CREATE TABLE pagar ($con);
INSERT INTO grupos VALUES ($((b+1)), 'BEBIDAS $n');
INSERT INTO grupos VALUES ($((b+2)), 'LIMPEZA $n');
INSERT INTO clientes VALUES ('$((b+1))', 'CLIENTE $n UM', 'CLIENTE $n UM LTDA', 'RUA DAS FLORES', '100', 'CENTRO', '3550308', 'SP', '01001-000', '1133334444', '', '', '$4', '', '500');
INSERT INTO clientes VALUES ('$((b+2))', 'CLIENTE $n DOIS', '', 'AVENIDA BRASIL', '', 'JARDIM', '', 'SP', '01002-000', '', '', '', '', '', '');
INSERT INTO fornecedores VALUES ('$((b+2))', 'CLIENTE $n DOIS', '', 'AVENIDA BRASIL', '', 'JARDIM', '', 'SP', '01002-000', '', '', '', '', '', '');
INSERT INTO fornecedores VALUES ('$((b+3))', 'FORNECEDOR $n', 'FORNECEDOR $n SA', 'RUA DO PORTO', '7', 'DISTRITO', '3550308', 'SP', '01003-000', '1144445555', '', '', '', '', '');
INSERT INTO mercadorias VALUES ('7891000$((b+1))', $((b+1)), 'REFRIGERANTE $n 2L', 'UN', 'REF$((b+1))', '18', 'N', '22021000', 9.90, 5.50, $((b+1)));
INSERT INTO mercadorias VALUES ('', $((b+2)), 'QUEIJO $n KG', 'KG', '', 'F', 'S', '04069000', 49.90, 30.00, $((b+2)));
INSERT INTO receber VALUES ($((b+1)), 'CR$((b+1))', '2026-12-31', '2026-12-01', 150.00, 0.00, NULL);
INSERT INTO receber VALUES ($((b+2)), 'CR$((b+2))', '2026-11-30', '2026-11-01', 80.50, 80.50, '2026-11-29');
INSERT INTO pagar VALUES ($((b+2)), 'CP$((b+2))', '2026-12-20', '2026-12-05', 320.00, 0.00, NULL);
COMMIT;
SQL
}

# Destination (connection string "a", erp_migracao, made by the stand-in with the ERP schema).
SQLSTANDIN_PG="Host=127.0.0.1;Port=5433;Username=postgres;Max Auto Prepare=0" mono ../stubs/SqlServer/bin/Debug/net48/SqlServer.exe --create erp_migracao > /dev/null

# SQL Server source: a plain database of the stand-in's cluster (no ERP schema), read through TDS.
$PSQL -d postgres -tc "SELECT 1 FROM pg_database WHERE datname = 'origem_sqlserver'" | grep -q 1 || $PSQL -d postgres -c "CREATE DATABASE origem_sqlserver"
dados 1000 SQLSERVER x 111.444.777-35 | $PSQL -d origem_sqlserver
# PostgreSQL source.
$PSQL -d postgres -tc "SELECT 1 FROM pg_database WHERE datname = 'origem_postgres'" | grep -q 1 || $PSQL -d postgres -c "CREATE DATABASE origem_postgres"
dados 4000 POSTGRES x 246.813.579-28 | $PSQL -d origem_postgres
echo "Sample sources: origem_sqlserver, origem_postgres (127.0.0.1:5433)"

# Firebird source /tmp/migracao/origem.fdb (user migracao), where Debian's firebird3.0-server is installed.
if [ -x /usr/sbin/firebird ] && command -v isql-fb > /dev/null && [ -r /etc/firebird/3.0/SYSDBA.password ]; then
  (exec 3<> /dev/tcp/127.0.0.1/3050) 2> /dev/null || /etc/init.d/firebird3.0 start > /dev/null
  . /etc/firebird/3.0/SYSDBA.password
  mkdir -p /tmp/migracao; chmod 777 /tmp/migracao; rm -f /tmp/migracao/origem.fdb
  { echo "CREATE DATABASE '127.0.0.1:/tmp/migracao/origem.fdb' USER 'SYSDBA' PASSWORD '$ISC_PASSWORD' DEFAULT CHARACTER SET UTF8;"
    echo "CREATE OR ALTER USER migracao PASSWORD 'migracao';"
    dados 2000 FIREBIRD "" 123.456.789-09
    for t in grupos clientes mercadorias receber fornecedores pagar; do echo "GRANT SELECT ON $t TO USER migracao;"; done
    echo "COMMIT;"; } | isql-fb -q -bail > /dev/null
  echo "Sample source: Firebird 127.0.0.1:/tmp/migracao/origem.fdb"
fi

# MySQL source: database origem (user migracao) on Debian's MariaDB, where it is installed.
if [ "$(id -u)" = 0 ] && { command -v mariadbd || command -v mysqld; } > /dev/null; then
  (exec 3<> /dev/tcp/127.0.0.1/3306) 2> /dev/null || /etc/init.d/mariadb start > /dev/null
  { echo "CREATE DATABASE IF NOT EXISTS origem; USE origem;"
    echo "CREATE USER IF NOT EXISTS 'migracao'@'127.0.0.1' IDENTIFIED BY 'migracao'; CREATE USER IF NOT EXISTS 'migracao'@'localhost' IDENTIFIED BY 'migracao';"
    echo "GRANT SELECT ON origem.* TO 'migracao'@'127.0.0.1'; GRANT SELECT ON origem.* TO 'migracao'@'localhost';"
    dados 3000 MYSQL x 987.654.321-00; } | mysql -uroot
  echo "Sample source: MariaDB 127.0.0.1:3306/origem"
fi

# One saved program per source kind (children in the order FrmTelaPrincipal reads them), kept if present.
bin=bin/Debug/net48
if [ -d $bin ] && ! grep -q "<Programa " $bin/Configuracoes.xml 2> /dev/null; then
  prog() { # id nome banco nomebanco usuario
    local q="select * from"
    echo "  <Programa id=\"$1\"><IPNomeComputadorOrigem>127.0.0.1</IPNomeComputadorOrigem><NomeProgramaCliente>$2</NomeProgramaCliente><BancoOrigem>$3</BancoOrigem><NomeBancoOrigem>$4</NomeBancoOrigem><UsuarioBancoOrigem>$5</UsuarioBancoOrigem><SenhaBancoOrigem></SenhaBancoOrigem><IPNomeComputadorDestino>127.0.0.1</IPNomeComputadorDestino>"
    echo "    <ConsultaSQLClientes>$q clientes order by codcliente</ConsultaSQLClientes><ConsultaSQLGrupos>$q grupos order by codgrupo</ConsultaSQLGrupos><ConsultaSQLProdutos>$q mercadorias order by codinterno</ConsultaSQLProdutos><EnviarParaBalanca>S</EnviarParaBalanca>"
    echo "    <ConsultaSQLContasReceber>$q receber order by n_document</ConsultaSQLContasReceber><ConsultaSQLFornecedores>$q fornecedores order by codcliente</ConsultaSQLFornecedores><ConsultaSQLContasPagar>$q pagar order by n_document</ConsultaSQLContasPagar></Programa>"
  }
  { echo "<Programas>"
    prog 1 "EXEMPLO SQL SERVER" "SQL Server" origem_sqlserver sa
    prog 2 "EXEMPLO FIREBIRD" FireBird /tmp/migracao/origem.fdb migracao
    prog 3 "EXEMPLO MYSQL" MySQL origem migracao
    prog 4 "EXEMPLO POSTGRES" PostGres origem_postgres postgres
    echo "</Programas>"; } > $bin/Configuracoes.xml
fi
