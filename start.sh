#!/usr/bin/env bash
# Starts one program with its sample settings and the stand-ins it needs:
#   bash start.sh backup|buscadorxml|concentrador|ctributaria|whatsapp|migracao [args...]
set -euo pipefail
cd "$(dirname "$0")"
prog=${1:-}; shift || true
export MONO_IOMAP=all
case "$prog" in
  backup)       dir=003_BackupMonitoramentoService; exe=BackupMonitoramentoService.exe; stubs=(SqlServer BackupEndpoint Azurite) ;;
  buscadorxml)  dir=005_BuscadorXMLService;  exe=BuscadorXMLService.exe;      stubs=(SqlServer) ;;
  concentrador) dir=006_ConcentradorNFCeService; exe=ConcentradorNFCeService.exe; stubs=(SqlServer) ;;
  ctributaria)  dir=007_CTributariaService;  exe=CTributariaService.exe;      stubs=(SqlServer CTributaria) ;;
  whatsapp)     dir=011_AGENTEWHATSAPPService; exe=AGENTEWHATSAPPService.exe; stubs=(SqlServer Evolution IAProviders Broker) ;;
  migracao)     dir=012_MIGRACAO2;           exe=MIGRACAO2.exe;               stubs=(SqlServer) ;;
  *) echo "usage: bash start.sh backup|buscadorxml|concentrador|ctributaria|whatsapp|migracao" >&2; exit 2 ;;
esac
bin=$dir/bin/Debug/net48
[ -f "$bin/$exe" ] || dotnet build BackEnd.sln -nologo -v:q
if [ ! -f "$bin/$exe" ]; then echo "$exe does not build yet (see README, Build)" >&2; exit 1; fi
for s in "${stubs[@]}"; do [ -f "stubs/$s/start.sh" ] && bash "stubs/$s/start.sh"; done
# The program's sample rows (databases, companies, settings), where it ships them.
[ -f "$dir/exemplo.sh" ] && bash "$dir/exemplo.sh"
# The programs are written for the pt-BR culture (dates day-first, decimal comma): they run in it.
locale -a | grep -qx pt_BR.utf8 || localedef -i pt_BR -c -f UTF-8 pt_BR.UTF-8 || true
unset LC_ALL; export LANG=pt_BR.UTF-8
cd "$bin"
case "$prog" in
  backup)   exec mono-service -d:"$PWD" -l:/tmp/backupmonitoramento.lock --no-daemon "$exe" "$@" ;;
  migracao) exec xvfb-run -a mono "$exe" "$@" ;;
  ctributaria) exec mono "$exe" --console --forcar "$@" ;;
  *)        exec mono "$exe" --console "$@" ;;
esac
