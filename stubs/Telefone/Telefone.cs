// Stands in for the Android phone running the app: creates the App, takes one input line at a
// time as a person would, waits until the work it started is done and shows the screen. Also the
// renderer's part in page events: Appearing/Disappearing, IsPlatformEnabled, alerts, Back.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Core;
using Core.Enums;
using OneSignalSDK.Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Telefone
{
    public sealed class Telefone : IDisposable
    {
        // O telefone em uso (a plataforma é uma só por processo).
        public static Telefone Atual { get; private set; }

        public string PastaDados { get; }
        public string Tela { get; private set; }
        public Application App { get; private set; }
        public List<(string Titulo, string Mensagem, string Arquivo)> Compartilhados { get; } = new List<(string, string, string)>();
        public List<string> UrisAbertas { get; } = new List<string>();

        // Um alerta, uma escolha ou um pedido de arquivo (Opcoes null): a próxima linha responde.
        sealed record Pedido(string Texto, string[] Opcoes, Action<int, string> Responder);

        readonly Laco laco;
        readonly List<Pedido> pedidos = new List<Pedido>();
        readonly List<string> avisos = new List<string>();
        readonly bool pastaTemporaria;
        List<Action<string>> acoes = new List<Action<string>>();
        List<Page> visiveis = new List<Page>();
        readonly HashSet<Element> vigiados = new HashSet<Element>();
        bool encerrado;

        public Telefone(string lab = "Beltalio", string pastaDados = null)
        {
            var laboratorio = Laboratorio(lab);
            pastaTemporaria = pastaDados == null;
            PastaDados = pastaDados ?? Directory.CreateTempSubdirectory("telefone-").FullName;
            Plataforma.Iniciar();
            laco = Plataforma.Laco;
            Atual = this;
            laco.AoEsvaziar = Conferir;
            laco.AoFalhar = e =>
            {
                Console.Error.WriteLine("Erro no app: " + e);
                Avisar($"Erro no app: {e.GetType().Name}: {e.Message}");
            };
            Pacotes.Aparelho.PedirArquivo = PedirArquivo;
            NoLaco(() =>
            {
                // Where Android shows a dialog, an alert here is queued and answered by the next
                // Entrar line; while one is open every line goes to it, even sair. Button 1 is
                // Accept; with no Accept, Cancel becomes 1 and still answers false.
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) =>
                    NovoPedido(p, "Alerta: " + a.Title + "\n" + a.Message, new[] { a.Accept, a.Cancel }, (i, _) => a.SetResult(a.Accept != null && i == 0)));
                // Options are Destruction, the buttons, then Cancel, with nulls dropped, and the
                // chosen text is the result.
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) =>
                    NovoPedido(p, "Escolha: " + a.Title, new[] { a.Destruction }.Concat(a.Buttons ?? new string[0]).Append(a.Cancel).ToArray(), (i, opcao) => a.SetResult(opcao)));
                App = new AppMovel.App(ConfiguracaoFactory.ObterConfiguracao(laboratorio));
                // Como um renderizador, avisa a página que aparece ou some já durante a navegação
                App.ModalPushed += (s, e) => Conferir();
                App.ModalPopped += (s, e) => Conferir();
                App.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName != nameof(Application.MainPage)) return;
                    Vigiar(App.MainPage);
                    Conferir();
                };
                App.DescendantAdded += (s, e) => Vigiar(e.Element);
                Vigiar(App);
                App.SendStart();
                return 0;
            });
            Mostrar();
        }

        public static Laboratorios Laboratorio(string nome)
        {
            if (Enum.TryParse(nome, true, out Laboratorios lab) && Enum.IsDefined(typeof(Laboratorios), lab))
                return lab;
            throw new ArgumentException($"Laboratório desconhecido: {nome}. Laboratórios: {string.Join(", ", Enum.GetNames(typeof(Laboratorios)))}");
        }

        public T NoLaco<T>(Func<T> f) => laco.Executar(f);

        public void Avisar(string texto)
        {
            lock (avisos)
                avisos.Add(texto);
        }

        public string Entrar(string linha)
        {
            var comando = (linha ?? "").Trim();
            var m = Regex.Match(comando, @"^(\d+)(?:\s(.*))?$");
            Pedido pedido;
            lock (pedidos)
                pedido = pedidos.FirstOrDefault();
            if (pedido != null)
                Responder(pedido, comando);
            else if (comando == "sair")
            {
                Dispose();
                return Tela;
            }
            else if (comando == "voltar")
                laco.Postar(Voltar);
            else if (comando == "atualizar")
                laco.Postar(PuxarLista);
            else if (comando.Split(' ')[0] == "push")
                Push(comando.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            else if (m.Success && int.TryParse(m.Groups[1].Value, out var n) && n >= 1 && n <= acoes.Count)
            {
                var acao = acoes[n - 1];
                laco.Postar(() => acao(m.Groups[2].Success ? m.Groups[2].Value : null));
            }
            else if (m.Success)
                Avisar($"Não há o número {m.Groups[1].Value} na tela.");
            else if (comando != "")
                Avisar("Use: N (toca) | N texto (digita) | voltar | atualizar | push <localizador> <user_name> [visao] | sair");
            return Mostrar();
        }

        // Espera o trabalho terminar e desenha a tela, com os avisos em cima e o pedido aberto embaixo.
        string Mostrar()
        {
            Esperar();
            string texto;
            try
            {
                texto = NoLaco(() =>
                {
                    var desenho = new Desenho();
                    acoes = desenho.Acoes;
                    return desenho.Desenhar(App);
                });
            }
            catch (TimeoutException)
            {
                texto = "(o app não responde)\n";
            }
            lock (pedidos)
                if (pedidos.Count > 0)
                    texto += "**** " + pedidos[0].Texto.Replace("\r\n", "\n") + "\n" + (pedidos[0].Opcoes == null
                        ? "(digite o caminho do arquivo; linha vazia cancela)\n"
                        : string.Join("  ", pedidos[0].Opcoes.Select((o, i) => $"[{i + 1}] {o}")) + "\n");
            lock (avisos)
            {
                texto = string.Concat(avisos.Select(a => ">> " + a + "\n")) + texto;
                avisos.Clear();
            }
            return Tela = texto;
        }

        // Terminou: laço vazio e nenhuma requisição HTTP por 150 ms; ou há um pedido aberto.
        void Esperar()
        {
            var limite = Stopwatch.StartNew();
            var quieto = Stopwatch.StartNew();
            while (limite.Elapsed < TimeSpan.FromSeconds(30))
            {
                Thread.Sleep(10);
                var livre = laco.Ocioso;
                lock (pedidos)
                    if (livre && pedidos.Count > 0)
                        return;
                if (!livre || ContadorHttp.EmAndamento > 0)
                    quieto.Restart();
                else if (quieto.ElapsedMilliseconds >= 150)
                    return;
            }
            Avisar("O app ainda trabalhava depois de 30 s.");
        }

        void NovoPedido(Page pagina, string texto, string[] opcoes, Action<int, string> responder)
        {
            // Como no Android: só aparecem alertas de páginas que estão na janela.
            Element raiz = pagina;
            while (raiz?.Parent is Page pai)
                raiz = pai;
            if (raiz != null && raiz != App.MainPage && !App.MainPage.Navigation.ModalStack.Contains(raiz))
                Avisar("Não aparece (a página não está na tela): " + texto.Split('\n')[0]);
            else
                lock (pedidos)
                    pedidos.Add(new Pedido(texto, opcoes?.Where(o => o != null).ToArray(), responder));
        }

        void Responder(Pedido pedido, string resposta)
        {
            var i = -1;
            if (pedido.Opcoes != null && (!int.TryParse(resposta, out i) || i < 1 || i > pedido.Opcoes.Length))
                i = Array.FindIndex(pedido.Opcoes, o => string.Equals(o, resposta, StringComparison.OrdinalIgnoreCase)) + 1;
            if (pedido.Opcoes != null && i == 0)
            {
                Avisar("Responda com o número ou o texto de um botão.");
                return;
            }
            lock (pedidos)
                pedidos.Remove(pedido);
            laco.Postar(() => pedido.Responder(i - 1, pedido.Opcoes == null ? resposta : pedido.Opcoes[i - 1]));
        }

        Task<string> PedirArquivo(string texto)
        {
            var resposta = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            // No picker opens: the next typed line is the path, and a blank line completes the
            // task with null, as a cancelled pick.
            NovoPedido(null, texto, null, (_, caminho) => resposta.TrySetResult(string.IsNullOrWhiteSpace(caminho) ? null : caminho));
            return resposta.Task;
        }

        IEnumerable<Page> Janelas() => new[] { App.MainPage }.Concat(App.MainPage.Navigation.ModalStack);

        static IEnumerable<Page> Todas(Page p) => new[] { p }.Concat(p.LogicalChildren.OfType<Page>().SelectMany(Todas));

        // As páginas à vista: a última janela que não é popup e o que está sobre ela.
        List<Page> PaginasVisiveis()
        {
            var janelas = Janelas().ToList();
            var inicio = janelas.FindLastIndex(j => j != App.MainPage && !Desenho.EPopup(j));
            return janelas.Skip(Math.Max(inicio, 0)).SelectMany(Desenho.Cadeia).ToList();
        }

        // O que o renderer faz quando a tela muda: liga as páginas e manda Appearing/Disappearing.
        void Conferir()
        {
            if (Atual != this || App?.MainPage == null)
                return;
            for (int volta = 0; volta < 10; volta++)
            {
                foreach (var p in Janelas().SelectMany(Todas).Where(p => !p.IsPlatformEnabled).ToList())
                    p.IsPlatformEnabled = true;
                var antigas = visiveis;
                visiveis = PaginasVisiveis();
                if (visiveis.SequenceEqual(antigas))
                    return;
                foreach (var p in Enumerable.Reverse(antigas).Except(visiveis).ToList())
                    p.SendDisappearing();
                foreach (var p in visiveis.Except(antigas).ToList())
                    p.SendAppearing();
            }
        }

        void Vigiar(Element elemento)
        {
            if (!vigiados.Add(elemento))
                return;
            if (elemento is NavigationPage nav)
            {
                nav.Pushed += (s, e) => Conferir();
                nav.Popped += (s, e) => Conferir();
                nav.PoppedToRoot += (s, e) => Conferir();
            }
            else if (elemento is TabbedPage abas)
                abas.CurrentPageChanged += (s, e) => Conferir();
            foreach (var filho in ((IElementController)elemento).LogicalChildren)
                Vigiar(filho);
        }

        void Voltar()
        {
            var navegacao = App.MainPage.Navigation;
            if (Janelas().Last().SendBackButtonPressed())
                return;
            var nav = Desenho.Cadeia(App.MainPage).OfType<NavigationPage>().LastOrDefault(n => n.StackDepth > 1);
            // Android's Back on the first screen would close the app; here the app keeps running
            // and only a warning is shown. A page handling SendBackButtonPressed stops it first,
            // and a modal is popped before any NavigationPage stack.
            if (navegacao.ModalStack.Count > 0)
                navegacao.PopModalAsync();
            else if (nav != null)
                nav.PopAsync();
            else
                Avisar("Voltar na primeira tela: o Android fecharia o app.");
        }

        // Puxa para atualizar a lista da página de cima que permite.
        void PuxarLista()
        {
            var lista = Enumerable.Reverse(PaginasVisiveis()).OfType<ContentPage>().Where(p => p.Content != null)
                .SelectMany(p => Desenho.Visiveis(p.Content)).OfType<ListView>().FirstOrDefault(l => l.IsPullToRefreshEnabled);
            if (lista == null)
                Avisar("Não há lista para atualizar nesta tela.");
            else
                lista.BeginRefresh();
        }

        void Push(string[] partes)
        {
            if (partes.Length < 3)
            {
                Avisar("Use: push <localizador> <user_name> [visao]");
                return;
            }
            var dados = new Dictionary<string, object>
            {
                { "localizador_atendimento", partes[1] },
                { "user_name", partes[2] },
                { "visao", partes.Length > 3 ? partes[3] : "1" }
            };
            laco.Postar(() => OneSignal.Default.AbrirNotificacao(Guid.NewGuid().ToString(), "Resultado disponível",
                "O resultado do seu atendimento está disponível.", dados));
        }

        public void Dispose()
        {
            if (encerrado)
                return;
            encerrado = true;
            try
            {
                NoLaco(() => { App.SendSleep(); return 0; });
                Esperar();
                NoLaco(() =>
                {
                    // O processo do app acabaria aqui: nenhuma assinatura fica para o próximo App.
                    typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static)?.Invoke(null, null);
                    typeof(OneSignal).GetField(nameof(OneSignal.NotificationOpened), BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(OneSignal.Default, null);
                    return 0;
                });
            }
            finally
            {
                if (Atual == this)
                    Atual = null;
                if (pastaTemporaria)
                    try { Directory.Delete(PastaDados, true); } catch (IOException) { }
            }
        }
    }
}
