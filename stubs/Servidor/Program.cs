// Stands in for the lab's service (mobile./www.servicos-laudos.example) and Google's Distance Matrix API (maps.googleapis.com).
// HTTPS on 127.0.0.1:SERVIDOR_PORTA (47443) with cert/servidor.pem + cert/servidor.key, CONNECT proxy on SERVIDOR_PORTA_PROXY (47128).
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Servidor;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

int Porta(string nome, int padrao) => int.TryParse(Environment.GetEnvironmentVariable(nome), out var p) ? p : padrao;
int portaHttps = Porta("SERVIDOR_PORTA", 47443), portaProxy = Porta("SERVIDOR_PORTA_PROXY", 47128);
string pastaCert = Environment.GetEnvironmentVariable("SERVIDOR_CERT") ?? "cert";

var dados = JsonSerializer.Deserialize<Dados>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "dados.json")));
foreach (var n in dados.Laboratorios.SelectMany(l => l.Notificacoes)) n["lida"] = false;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var cert = X509Certificate2.CreateFromPemFile(Path.Combine(pastaCert, "servidor.pem"), Path.Combine(pastaCert, "servidor.key"));
builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, portaHttps, l => l.UseHttps(cert)));
var app = builder.Build();

// Uma linha por pedido
app.Use(async (ctx, next) =>
{
    try { await next(); }
    catch (Exception e) { ctx.Response.StatusCode = 500; Console.Error.WriteLine(e); }
    Console.WriteLine($"{ctx.Request.Method} {ctx.Request.Host} {ctx.Request.Path}{ctx.Request.QueryString} {ctx.Response.StatusCode}");
});

Laboratorio Lab(string id) => dados.Laboratorios.FirstOrDefault(l => l.Id == id);

// Basic auth: e-mail ou localizador (sem diferença de caixa) e senha
Usuario Autenticar(HttpRequest req, Laboratorio lab)
{
    var h = req.Headers.Authorization.ToString();
    if (lab == null || !h.StartsWith("Basic ")) return null;
    var par = Encoding.UTF8.GetString(Convert.FromBase64String(h.Substring(6)));
    var i = par.IndexOf(':');
    if (i < 0) return null;
    string nome = par.Substring(0, i), senha = par.Substring(i + 1);
    return lab.Usuarios.FirstOrDefault(u => u.Senha != null && u.Senha == senha
        && (string.Equals(u.Email, nome, StringComparison.OrdinalIgnoreCase) || string.Equals(u.Localizador, nome, StringComparison.OrdinalIgnoreCase)));
}

DateTime? Data(string texto) => string.IsNullOrEmpty(texto) ? null : DateTime.ParseExact(texto, "dd/MM/yyyy", CultureInfo.InvariantCulture);

object ClienteApp(Laboratorio lab, string localizador)
{
    var c = lab.Usuarios.First(u => u.Localizador == localizador);
    return new { Codigo = c.Localizador, c.Localizador, c.Nome, DataNascimento = Data(c.DataNascimento), c.Email, Inativo = false };
}

object PedidoApp(Laboratorio lab, Pedido p, IEnumerable<Execucao> execucoes) => new
{
    p.Localizador, p.Codigo, Cliente = ClienteApp(lab, p.Cliente), p.DataAtendimento, DataRecebimento = p.DataAtendimento, DataCriacao = p.DataAtendimento,
    Execucoes = execucoes.Select(e =>
    {
        var m = lab.Usuarios.First(u => u.Localizador == e.Medico);
        return new
        {
            Medico = new { m.Nome, Codigo = m.Crm, Conselho = "CRM", Inscricao = m.Crm, m.Email, m.Localizador },
            Cliente = ClienteApp(lab, p.Cliente), e.Completo, e.Localizador, LocalizadorSolicitacao = p.Localizador,
            DataCriacao = p.DataAtendimento, Codigo = e.Localizador,
            ProcedimentosDaExecucao = e.Procedimentos.Select((x, i) => new { Mnemonico = x[0], Descricao = x[1], Status = x[2], Codigo = (i + 1).ToString() }),
            CompletoPorExtenso = e.Completo switch { "S" => "Completo", "P" => "Parcial", _ => "Não iniciado" },
            StatusIndicaResultadoPronto = e.Completo != "N"
        };
    })
};

app.MapGet("/app/autorizar", (HttpRequest req, string prestadorId) =>
{
    var u = Autenticar(req, Lab(prestadorId));
    return u == null ? Results.Unauthorized() : Results.Json(new { u.Nome, u.Email, u.DataNascimento, u.Visao });
});

// Visão 1: pedidos do próprio usuário; visão 2: pedidos em que ele é o médico (só essas execuções)
app.MapGet("/app/Atendimentos", (HttpRequest req, string prestadorId, string visao, string localizadorCliente, string dataInicial, string dataFinal) =>
{
    var lab = Lab(prestadorId);
    var u = Autenticar(req, lab);
    if (u == null) return Results.Unauthorized();
    bool medico = visao == "2";
    DateTime? inicio = Data(dataInicial), fim = Data(dataFinal);
    var pedidos = lab.Pedidos
        .Where(p => medico || p.Cliente == u.Localizador)
        .Where(p => string.IsNullOrEmpty(localizadorCliente) || p.Cliente == localizadorCliente)
        .Where(p => (inicio == null || p.DataAtendimento.Date >= inicio) && (fim == null || p.DataAtendimento.Date <= fim))
        .Select(p => (p, execucoes: medico ? p.Execucoes.Where(e => e.Medico == u.Localizador).ToList() : p.Execucoes))
        .Where(x => !medico || x.execucoes.Count > 0)
        .Select(x => PedidoApp(lab, x.p, x.execucoes));
    return Results.Json(pedidos);
});

// O laudo em PDF, feito na hora
app.MapGet("/Servico/Documento", (HttpRequest req, string prestadorId, string localizadorExecucao) =>
{
    var lab = Lab(prestadorId);
    var u = Autenticar(req, lab);
    if (u == null) return Results.Unauthorized();
    var (p, e) = lab.Pedidos.SelectMany(p => p.Execucoes.Select(e => (p, e))).FirstOrDefault(x => x.e.Localizador == localizadorExecucao);
    if (e == null || e.Completo == "N" || (p.Cliente != u.Localizador && e.Medico != u.Localizador)) return Results.NotFound();

    var pdf = new PdfDocumentBuilder();
    var pagina = pdf.AddPage(PageSize.A4);
    var fonte = pdf.AddStandard14Font(Standard14Font.Helvetica);
    var linhas = new List<string> { lab.Nome, "Paciente: " + lab.Usuarios.First(c => c.Localizador == p.Cliente).Nome, "Pedido: " + p.Codigo, "Atendimento: " + e.Localizador };
    linhas.AddRange(e.Procedimentos.Select(x => $"{x[1]}: {x[2]}"));
    // A Helvetica padrão não tem acentos: "Triglicerídeos" sai "Triglicerideos"
    string SemAcento(string t) => new string(t.Normalize(NormalizationForm.FormD).Where(ch => CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark).ToArray());
    for (int i = 0; i < linhas.Count; i++)
        pagina.AddText(SemAcento(linhas[i]), 12, new PdfPoint(50, 780 - 20 * i), fonte);
    return Results.File(pdf.Build(), "application/pdf");
});

app.MapGet("/Servico/Clientes", (HttpRequest req, string prestadorId, string clienteNome) =>
{
    var lab = Lab(prestadorId);
    if (Autenticar(req, lab)?.Visao != "2") return Results.Unauthorized();
    var clientes = lab.Usuarios
        .Where(c => c.Visao == "1" && (string.IsNullOrEmpty(clienteNome) || c.Nome.Contains(clienteNome, StringComparison.OrdinalIgnoreCase)))
        .Select(c => new XElement("cliente", new XElement("localizador", c.Localizador), new XElement("nome", c.Nome), new XElement("dataNascimento", c.DataNascimento)));
    return Results.Content(new XElement("buscaRetorno", new XElement("clientes", clientes)).ToString(), "application/xml");
});

app.MapGet("/app/Unidades/{id}", (string id) => Lab(id) is { } lab ? Results.Json(lab.Unidades) : Results.NotFound());
app.MapGet("/app/Mensagens/{id}", (string id) => Lab(id) is { } lab ? Results.Json(lab.Mensagem) : Results.NotFound());

// Notificações (data.user_name = e-mail); cada usuário marca e apaga as suas; lida e apagada ficam em memória
List<JsonObject> Notificacoes(Laboratorio lab, Usuario u) =>
    lab.Notificacoes.Where(n => string.Equals((string)n["data"]["user_name"], u.Email, StringComparison.OrdinalIgnoreCase)).ToList();

app.MapGet("/app/notificacao", (HttpRequest req, string prestadorId) =>
{
    var lab = Lab(prestadorId);
    var u = Autenticar(req, lab);
    if (u == null) return Results.Unauthorized();
    lock (lab.Notificacoes)
    {
        // Como a lista do OneSignal: as notificações do app; o aparelho guarda as das contas logadas nele
        var lista = lab.Notificacoes.Select(n => n.DeepClone()).ToList();
        return Results.Json(new { total_count = lista.Count, offset = 0, limit = 50, notifications = lista });
    }
});

IResult MudarNotificacao(HttpRequest req, string prestadorId, string id, bool apagar)
{
    var lab = Lab(prestadorId);
    var u = Autenticar(req, lab);
    if (u == null) return Results.Unauthorized();
    lock (lab.Notificacoes)
    {
        var n = Notificacoes(lab, u).FirstOrDefault(x => (string)x["id"] == id);
        if (n == null) return Results.NotFound();
        if (apagar) lab.Notificacoes.Remove(n);
        else n["lida"] = true;
        return Results.Ok();
    }
}
app.MapPost("/app/notificacao/{id}/lida", (HttpRequest req, string prestadorId, string id) => MudarNotificacao(req, prestadorId, id, false));
app.MapDelete("/app/notificacao/{id}", (HttpRequest req, string prestadorId, string id) => MudarNotificacao(req, prestadorId, id, true));

// Distance Matrix: distância em linha reta (haversine), duração a 40 km/h
app.MapGet("/maps/api/distancematrix/json", (string origins, string destinations) =>
{
    // Each point must be a "lat,lng" pair in degrees, which this converts to radians. Google's
    // service also accepts addresses and place names, and those would make this parse throw.
    double[] Ponto(string s) => s.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture) * Math.PI / 180).ToArray();
    var o = Ponto(origins);
    var elementos = destinations.Split('|', StringSplitOptions.RemoveEmptyEntries).Select(d =>
    {
        var p = Ponto(d);
        var h = Math.Pow(Math.Sin((p[0] - o[0]) / 2), 2) + Math.Cos(o[0]) * Math.Cos(p[0]) * Math.Pow(Math.Sin((p[1] - o[1]) / 2), 2);
        // 6371000 is the Earth's mean radius in metres. Google gives a distance along roads rather
        // than this great-circle one. For example, origin 0,0 and destination 0.01,0 give 1112 m,
        // which is 100 s and 2 min, shown as "1,1 km".
        int metros = (int)Math.Round(2 * 6371000 * Math.Asin(Math.Sqrt(h)));
        int segundos = (int)Math.Round(metros / (40000 / 3600.0));
        int minutos = Math.Max(1, (int)Math.Round(segundos / 60.0));
        return new
        {
            distance = new { text = metros < 1000 ? $"{metros} m" : (metros / 1000.0).ToString("0.0", CultureInfo.InvariantCulture).Replace('.', ',') + " km", value = metros },
            duration = new { text = minutos < 60 ? $"{minutos} min" : $"{minutos / 60} h {minutos % 60} min", value = segundos },
            status = "OK"
        };
    }).ToList();
    // The address arrays stay empty here; Google fills them with the resolved origin and
    // destination addresses.
    return Results.Json(new { destination_addresses = new string[0], origin_addresses = new string[0], rows = new[] { new { elements = elementos } }, status = "OK" });
});

await app.StartAsync();
var escuta = new TcpListener(IPAddress.Loopback, portaProxy);
escuta.Start();
_ = Proxy.Rodar(escuta, portaHttps);
Console.WriteLine($"Servidor: HTTPS em 127.0.0.1:{portaHttps}, proxy em 127.0.0.1:{portaProxy}");
await app.WaitForShutdownAsync();
