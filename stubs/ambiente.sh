# Stands in for the network of the phone: starts the server stand-in (stubs/Servidor) and points HTTPS at it.
# Meant to be sourced (by testar.sh and iniciar.sh): makes the certificate when missing, builds and starts the
# server (log in stubs/Servidor/servidor.log), exports HTTPS_PROXY and SSL_CERT_FILE, stops the server on exit.
SERVIDOR_DIR="$(cd "$(dirname "${BASH_SOURCE[0]}")/Servidor" && pwd)"
export SERVIDOR_PORTA="${SERVIDOR_PORTA:-47443}" SERVIDOR_PORTA_PROXY="${SERVIDOR_PORTA_PROXY:-47128}"

if [ ! -f "$SERVIDOR_DIR/cert/servidor.pem" ]; then
    mkdir -p "$SERVIDOR_DIR/cert"
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=servicos-laudos.example" \
        -keyout "$SERVIDOR_DIR/cert/servidor.key" -out "$SERVIDOR_DIR/cert/servidor.pem" \
        -addext "subjectAltName=DNS:mobile.servicos-laudos.example,DNS:www.servicos-laudos.example,DNS:maps.googleapis.com" 2>/dev/null \
        || { echo "ambiente.sh: falha ao criar o certificado" >&2; return 1; }
fi

saida="$(dotnet build "$SERVIDOR_DIR/Servidor.csproj" -nologo -v q 2>&1)" || { echo "$saida" >&2; return 1; }

(cd "$SERVIDOR_DIR" && exec dotnet bin/Debug/net10.0/Servidor.dll) > "$SERVIDOR_DIR/servidor.log" 2>&1 &
SERVIDOR_PID=$!
trap 'kill $SERVIDOR_PID 2>/dev/null; wait $SERVIDOR_PID 2>/dev/null' EXIT

for _ in $(seq 150); do
    (echo > "/dev/tcp/127.0.0.1/$SERVIDOR_PORTA_PROXY") 2>/dev/null && break
    kill -0 $SERVIDOR_PID 2>/dev/null || break
    sleep 0.2
done
(echo > "/dev/tcp/127.0.0.1/$SERVIDOR_PORTA_PROXY") 2>/dev/null \
    || { echo "ambiente.sh: o servidor não respondeu; veja $SERVIDOR_DIR/servidor.log" >&2; cat "$SERVIDOR_DIR/servidor.log" >&2; return 1; }

export HTTPS_PROXY="http://127.0.0.1:$SERVIDOR_PORTA_PROXY" SSL_CERT_FILE="$SERVIDOR_DIR/cert/servidor.pem"
