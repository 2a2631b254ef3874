#!/usr/bin/env bash
# O comando de início do README: sobe o servidor stand-in e abre o app no telefone stand-in.
# Uso: bash stubs/iniciar.sh [Laboratorio] [--gps LAT,LNG] [--negar PERMISSAO] [--offline] [--android N] [--dados PASTA]
set -e
cd "$(dirname "${BASH_SOURCE[0]}")/.."
dotnet build stubs/Telefone/Telefone.csproj -nologo -v q > /dev/null
source stubs/ambiente.sh
dotnet stubs/Telefone/bin/Debug/net10.0/Telefone.dll "$@"
