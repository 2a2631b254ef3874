// Stands in for the network between the phone and the servers: a CONNECT proxy that pipes every tunnel to the HTTPS port.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Servidor
{
    public static class Proxy
    {
        public static async Task Rodar(TcpListener escuta, int portaHttps)
        {
            while (true)
            {
                var cliente = await escuta.AcceptTcpClientAsync();
                _ = Tunel(cliente, portaHttps);
            }
        }

        static async Task Tunel(TcpClient cliente, int portaHttps)
        {
            using (cliente)
            {
                var entrada = cliente.GetStream();
                // Linha CONNECT e cabeçalhos, byte a byte, até a linha vazia
                var cabecalho = new StringBuilder();
                var b = new byte[1];
                while (!cabecalho.ToString().EndsWith("\r\n\r\n"))
                {
                    if (await entrada.ReadAsync(b) == 0) return;
                    cabecalho.Append((char)b[0]);
                }
                if (!cabecalho.ToString().StartsWith("CONNECT ")) return;

                using var servidor = new TcpClient();
                await servidor.ConnectAsync(IPAddress.Loopback, portaHttps);
                var saida = servidor.GetStream();
                await entrada.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                await Task.WhenAny(entrada.CopyToAsync(saida), saida.CopyToAsync(entrada));
            }
        }
    }
}
