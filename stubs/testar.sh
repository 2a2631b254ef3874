#!/usr/bin/env bash
# O comando de testes do README: compila tudo, sobe o servidor stand-in, roda os testes e para o servidor.
set -e
cd "$(dirname "${BASH_SOURCE[0]}")/.."
# Compila antes de apontar o HTTPS para o servidor stand-in, pois a restauração do NuGet também usa HTTPS
dotnet build AppMovel.slnx -nologo -v q
source stubs/ambiente.sh
dotnet test tests/AppMovel.Tests/AppMovel.Tests.csproj --no-build "$@"
