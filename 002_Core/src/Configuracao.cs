/*
 * Holds one lab build's settings (provider code, display name, main color, per-platform push ids
 * and doctor-view flags) and builds the service URLs from them. Each URL property is recomputed on
 * every read by joining a fixed base, an action name and, for results, units and messages, the
 * provider code. The platform-dependent properties read Device.RuntimePlatform at call time and
 * return the Android or iOS value the constructor stored.
 */
using Xamarin.Forms;

namespace Core
{
    public class Configuracao
    {
        /// <summary>
        /// Two hosts are in use: this base serves attendances, documents and clients, while
        /// UrlBaseApp serves units, messages, notifications and app attendances.
        /// </summary>
        private string UrlBase => "https://mobile.servicos-laudos.example/Servico/";

        public string UrlLogin => "https://mobile.servicos-laudos.example/app/autorizar";

        public string UrlBaseApp => "https://www.servicos-laudos.example/app/";

        private string ActionAtendimento => "Atendimentos";
        private string ActionDocumento => "Documento";
        private string ActionClientes => "Clientes";
        private string ActionUnidades => "Unidades";
        private string ActionMensagens => "Mensagens";

        public string UrlAtendimento => UrlBase + ActionAtendimento;
        /// <summary>
        /// With CodigoPrestador "210" this yields UrlBase + "Documento?prestadorId=210"; here the
        /// code goes in a query string, but UrlUnidades and UrlMensagens append it as a path
        /// segment.
        /// </summary>
        public string UrlResultado => UrlBase + ActionDocumento + "?prestadorId=" + CodigoPrestador;
        public string UrlClientes => UrlBase + ActionClientes;
        public string UrlUnidades => UrlBaseApp + ActionUnidades + "/" + CodigoPrestador;
        public string UrlMensagens => UrlBaseApp + ActionMensagens + "/" + CodigoPrestador;
        public string UrlNotificacaoPulse => UrlBaseApp + "notificacao";
        public string UrlAtendimentosApp => UrlBaseApp + ActionAtendimento;
        public string CodigoPrestador { get; }
        public string NomePrestador { get; }
        public Color CorPrincipal { get; }
        /// <summary>
        /// Any platform other than iOS or Android gets false, whatever flags were passed to the
        /// constructor.
        /// </summary>
        public bool VisaoDoMedicoHabilitada
        {
            get
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        return _visaoDoMedicoHabilitadaiOS;
                    case Device.Android:
                        return _visaoDoMedicoHabilitadaAndroid;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Returns the Android or iOS id given to the constructor; other platforms get an empty
        /// string, and an empty iOS id stays empty on iOS.
        /// </summary>
        public string OneSignalId
        {
            get
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        return _oneIsignalIdiOS;
                    case Device.Android:
                        return _oneIsignalIdAndoid;
                    default:
                        return string.Empty;
                }
            }
        }

        private readonly bool _visaoDoMedicoHabilitadaAndroid,
           _visaoDoMedicoHabilitadaiOS;

        private readonly string _oneIsignalIdAndoid, _oneIsignalIdiOS;

        /// <summary>
        /// Leaves CodigoPrestador and the platform ids null. The code-based URLs then end with
        /// nothing after the separator, because concatenating null adds nothing, and OneSignalId
        /// returns null on iOS or Android.
        /// </summary>
        public Configuracao()
        {

        }
        public Configuracao(
         string codigoPrestador,
         string nomePrestador,
         Color corPrincipal,
         string oneSignalIdAndoid,
         string oneSignaliOS,
         bool visaoDoMedicoHabilitadaAndroid,
         bool visaoDoMedicoHabilitadaiOS = false)
        {
            CodigoPrestador = codigoPrestador;
            NomePrestador = nomePrestador;
            CorPrincipal = corPrincipal;
            _oneIsignalIdAndoid = oneSignalIdAndoid;
            _oneIsignalIdiOS = oneSignaliOS;
            _visaoDoMedicoHabilitadaAndroid = visaoDoMedicoHabilitadaAndroid;
            _visaoDoMedicoHabilitadaiOS = visaoDoMedicoHabilitadaiOS;
        }
    }
}
