#!/usr/bin/env bash
# O comando de testes do README: compila tudo, sobe o servidor stand-in, roda os testes e para o servidor.
set -e
cd "$(dirname "${BASH_SOURCE[0]}")/.."
source stubs/ambiente.sh
dotnet test tests/AppMovel.Tests/AppMovel.Tests.csproj "$@"
