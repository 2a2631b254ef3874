// Stands in for the Android platform under Xamarin.Forms: the main thread (one loop with its own
// SynchronizationContext), Device.Info, Device.PlatformServices and the system resources.
using System;
using System.Globalization;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Telefone
{
    // O laço da thread principal: todo trabalho de tela roda nele.
    public sealed class Laco : SynchronizationContext
    {
        readonly BlockingCollection<Action> fila = new BlockingCollection<Action>();
        readonly Thread thread;
        int pendentes;

        public Action AoEsvaziar;   // o "renderer" confere a tela quando a fila esvazia
        public Action<Exception> AoFalhar;

        public Laco()
        {
            thread = new Thread(Rodar) { IsBackground = true, Name = "principal" };
            thread.Start();
        }

        public bool NaThread => Thread.CurrentThread == thread;
        public bool Ocioso => Volatile.Read(ref pendentes) == 0;

        public void Postar(Action acao)
        {
            Interlocked.Increment(ref pendentes);
            fila.Add(acao);
        }

        public override void Post(SendOrPostCallback d, object state) => Postar(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => Executar(() => { d(state); return 0; });
        public override SynchronizationContext CreateCopy() => this;

        // Roda f no laço e devolve o resultado; as exceções voltam para quem chamou.
        public T Executar<T>(Func<T> f)
        {
            if (NaThread)
                return f();
            T resultado = default;
            ExceptionDispatchInfo erro = null;
            using (var feito = new ManualResetEventSlim())
            {
                Postar(() =>
                {
                    try { resultado = f(); }
                    catch (Exception e) { erro = ExceptionDispatchInfo.Capture(e); }
                    finally { feito.Set(); }
                });
                if (!feito.Wait(TimeSpan.FromSeconds(30)))
                    throw new TimeoutException("O laço principal não respondeu em 30 s.");
            }
            erro?.Throw();
            return resultado;
        }

        void Rodar()
        {
            SetSynchronizationContext(this);
            foreach (var acao in fila.GetConsumingEnumerable())
            {
                Proteger(acao);
                if (fila.Count == 0 && AoEsvaziar != null)
                    Proteger(AoEsvaziar);
                Interlocked.Decrement(ref pendentes);
            }
        }

        void Proteger(Action acao)
        {
            try { acao(); }
            catch (Exception e) { AoFalhar?.Invoke(e); }
        }
    }

    // Conta as requisições HTTP em andamento (eventos do HttpClient), até o corpo da resposta lido:
    // o fim do handler (HttpRequestOut.Stop) vem antes disso.
    sealed class ContadorHttp : EventListener
    {
        public static int EmAndamento;

        protected override void OnEventSourceCreated(EventSource fonte)
        {
            if (fonte.Name == "System.Net.Http")
                EnableEvents(fonte, EventLevel.Informational);
        }

        protected override void OnEventWritten(EventWrittenEventArgs evento)
        {
            if (evento.EventName == "RequestStart")
                Interlocked.Increment(ref EmAndamento);
            else if (evento.EventName == "RequestStop")
                Interlocked.Decrement(ref EmAndamento);
        }
    }

    sealed class InfoAparelho : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 2340);
        public override Size ScaledScreenSize => new Size(360, 780);
        public override double ScalingFactor => 3;
    }

    sealed class RecursosSistema : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    // Animações: o relógio bate a cada 16 ms no laço.
    sealed class RelogioLaco : Ticker
    {
        Timer timer;
        protected override void EnableTimer() => timer = new Timer(_ => Plataforma.Laco.Postar(() => SendSignals()), null, 16, 16);
        protected override void DisableTimer() => timer?.Dispose();
    }

    public sealed class Plataforma : IPlatformServices
    {
        public static Laco Laco { get; private set; }
        static ContadorHttp contador;

        // Monta a plataforma uma vez por processo.
        public static void Iniciar()
        {
            lock (typeof(Plataforma))
            {
                if (Laco != null)
                    return;
                // Um telefone brasileiro: datas e números em pt-BR
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("pt-BR");
                Laco = new Laco();
                contador = new ContadorHttp();
                Laco.Executar(() =>
                {
                    Device.Info = new InfoAparelho();
                    Device.PlatformServices = new Plataforma();
                    Device.SetIdiom(TargetIdiom.Phone);
                    DependencyService.Register<ISystemResourcesProvider, RecursosSistema>();
                    Cabeca.Registrar();
                    return 0;
                });
            }
        }

        public bool IsInvokeRequired => !Laco.NaThread;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => Laco.Postar(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Laco.Postar(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public Ticker CreateTicker() => new RelogioLaco();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small or NamedSize.Caption => 12,
            NamedSize.Medium or NamedSize.Body or NamedSize.Subtitle => 16,
            NamedSize.Large => 20,
            NamedSize.Title => 24,
            _ => 14
        };

        public Color GetNamedColor(string name) => Color.Default;
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => Cabeca.AbrirUri(uri);
        public void QuitApplication() => Cabeca.Avisar("O app pediu para fechar.");
    }
}
