/*
 * Fetches a user's appointments over HTTP and turns them into a sorted collection.
 * ListaAtentimentos checks connectivity, sends a GET with Basic credentials from the filter's
 * user, and deserializes the JSON body into PedidoApp orders. GetAtendimentos flattens those
 * orders into one Atendimento per execution. GetUrlFinal builds the query from the filter, with
 * fallbacks to application resources, and GetVisao supplies the view value used in the query and
 * on every result.
 */
using AppMovel.Core.Exeception;
using AppMovel.Core.Filter;
using AppMovel.Models;
using AppMovel.Models.ServicoPulse.Pedido;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppMovel.Core.Services
{
    public class AtendimentoService
    {
        /// <summary>
        /// Read from the UrlAtendimentosApp resource on construction. GetUrlFinal appends ?visao=
        /// to it, so it is expected to carry no query string of its own.
        /// </summary>
        public string UrlBase { get; set; }

        public AtendimentoService()
        {
            UrlBase = Application.Current.Resources["UrlAtendimentosApp"] as string;
        }

        /// <summary>
        /// Returns null when the body deserializes to null (a JSON null), the sorted list on
        /// success, and an empty collection for any other non-success status such as 404 or 500. It
        /// throws ConexaoException when offline, on 401, or when anything inside the try fails.
        /// </summary>
        public async Task<ObservableCollection<Atendimento>> ListaAtentimentos(AtendimentoFilter filter)
        {
            if (!CrossConnectivity.Current.IsConnected)
                throw new ConexaoException("Ocorreu um erro de comunicação com o servidor.\r\nPor favor verifique a sua conexão e tente novamente mais tarde.");

            using (var client = new HttpClient())
            {
                // These lines sit outside the try, so a null Usuario or Login throws
                // NullReferenceException to the caller instead of a ConexaoException.
                var login = filter.Usuario.Login;
                // Encoding.ASCII turns any non-ASCII character into '?'. For example, user ana
                // with password x becomes ana:x and then YW5hOng=.
                var authToken = Encoding.ASCII.GetBytes($"{login.UserName}:{login.Senha}");
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(authToken));
                client.DefaultRequestHeaders.TryAddWithoutValidation
                    ("Content-Type", "application/x-www-form-urlencoded");

                try
                {
                    var response = await client.GetAsync(GetUrlFinal(filter));

                    if (response.IsSuccessStatusCode)
                    {
                        string result = await response.Content.ReadAsStringAsync();
                        List<PedidoApp> pedidosApp = JsonConvert.DeserializeObject<List<PedidoApp>>(result);

                        if (pedidosApp == null)
                            return null;

                        // OrderBy is stable and uses the default culture-aware string comparer, so
                        // null names come first and entries with equal names keep their flattened
                        // order.
                        return new ObservableCollection<Atendimento>((GetAtendimentos(pedidosApp, filter)).OrderBy(a => a.NomeCliente).ToList());
                    }
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        throw new ConexaoException("Erro de autenticação!");
                    }
                }
                catch (ConexaoException)
                {
                    // Rethrows a ConexaoException unchanged. Without this clause, the general
                    // catch below would replace the authentication message thrown above with the
                    // generic one.
                    throw;
                }
                catch (Exception e)
                {
                    // Anything else is reported before being rethrown as a ConexaoException,
                    // including a network failure in GetAsync or a JSON or null-reference error
                    // while mapping.
                    Crashes.TrackError(e);
                    throw new ConexaoException("Ocorreu um erro de comunicação com o servidor.\r\nPor favor verifique a sua conexão e tente novamente mais tarde.");
                }
            }
            // Reached only for a non-success status other than 401.
            return new ObservableCollection<Atendimento>();
        }

        /// <summary>
        /// Produces one Atendimento per execution. An order with three executions yields three
        /// entries sharing Codigo and date, and an order with none yields nothing. A null order or
        /// null Execucoes throws here, which the caller's catch turns into ConexaoException.
        /// </summary>
        static ObservableCollection<Atendimento> GetAtendimentos(List<PedidoApp> pedidos, AtendimentoFilter filter)
        {
            ObservableCollection<Atendimento> atendimentos = new ObservableCollection<Atendimento>();
            string visao = GetVisao(filter);

            foreach (PedidoApp pedido in pedidos)
            {
                foreach (ExecucaoApp execucao in pedido.Execucoes)
                {
                    string dataAtendimento = null;
                    // In a custom format, / stands for the current culture's date separator. So 1
                    // July 2019 gives 01/07/2019 only where that separator is a slash.
                    if (pedido.DataAtendimento.HasValue)
                        dataAtendimento = pedido.DataAtendimento.Value.ToString("dd/MM/yyyy");

                    atendimentos.Add(new Atendimento
                    {
                        NomeMedico = execucao?.Medico?.Nome,
                        NomeCliente = string.IsNullOrWhiteSpace(pedido?.Cliente?.Nome) ? execucao?.Cliente?.Nome : pedido?.Cliente?.Nome,
                        Codigo = pedido?.Codigo.ToString(),
                        DataAtendimento = dataAtendimento,
                        Procedimentos = execucao?.ProcedimentosDaExecucao,
                        Completo = execucao?.Completo,
                        Localizador = execucao?.Localizador,
                        Visao = visao                        
                    });
                }
            }
            return atendimentos;
        }

        /// <summary>
        /// With visao 2, prestador 9, localizador L1 and a date in February 2020, this yields
        /// {UrlBase}?visao=2&amp;prestadorId=9&amp;localizadorCliente=L1&amp;dataInicial=01/02/2020&amp;dataFinal=29/02/2020.
        /// Each parameter after visao is added only when present.
        /// </summary>
        Uri GetUrlFinal(AtendimentoFilter filter)
        {
            var prestadorId = string.IsNullOrWhiteSpace(filter.PrestadorId) ? (string)Application.Current.Resources["CodigoPrestador"] : filter.PrestadorId;
            string dataInicial = null;
            string dataFinal = null;
            string url = $"{UrlBase}?visao={GetVisao(filter)}";

            // DateTime.MinValue means no date was chosen. Otherwise only month and year count, and
            // the range covers the whole month; DaysInMonth makes a leap February end on the 29th.
            if (filter.DataAtendimento != DateTime.MinValue)
            {
                int ano = filter.DataAtendimento.Year;
                int mes = filter.DataAtendimento.Month;
                dataInicial = new DateTime(ano, mes, 1).ToString("dd/MM/yyyy");
                dataFinal = new DateTime(ano, mes, DateTime.DaysInMonth(ano, mes)).ToString("dd/MM/yyyy");
            }

            if(!string.IsNullOrWhiteSpace(prestadorId))
                url += $"&prestadorId={prestadorId}";

            if (!string.IsNullOrWhiteSpace(filter.LocalizadorCliente))
                url += $"&localizadorCliente={filter.LocalizadorCliente}";

            if (!string.IsNullOrWhiteSpace(dataInicial) && !string.IsNullOrWhiteSpace(dataFinal))
                url += $"&dataInicial={dataInicial}&dataFinal={dataFinal}";

            return new Uri(url);
        }

        /// <summary>
        /// Uses the filter's view, then the user's, then 1 when both are blank. A null Usuario
        /// throws only when the filter's view is blank.
        /// </summary>
        static string GetVisao(AtendimentoFilter filter)
        {
            var v = string.IsNullOrWhiteSpace(filter.Visao) ? filter.Usuario.Visao : filter.Visao;
            if (string.IsNullOrWhiteSpace(v)) v = "1";
            return v;
        }

        static ObservableCollection<Atendimento> GetAtendimentosMock()
        {
            return new ObservableCollection<Atendimento>
            {
                new Atendimento()
                {
                    Codigo = "001001",
                    NomeMedico = "CARLOS PEREIRA",
                    DataAtendimento = "01/07/2019",
                    Localizador = "12345",
                    Visao ="1",
                    Completo = "S"
                },
                new Atendimento()
                {
                    Codigo = "001102",
                    NomeMedico = "MARCOS ALMEIDA",
                    DataAtendimento = "20/06/2019",
                    Localizador = "12345",
                    Visao = "1",
                    Completo = "p"
                },
                new Atendimento()
                {
                    Codigo = "001402",
                    NomeMedico = "MARCOS ALMEIDA",
                    DataAtendimento = "015/05/2019",
                    Localizador = "12345",
                    Visao ="1",
                    Completo = "Q",
                    Procedimentos = new List<Procedimento>()
                    {
                        new Procedimento()
                        {
                            Descricao  = "Dosagem de Glicose",
                            Status = "AguardandoRealizacao"
                        },
                        new Procedimento()
                        {
                            Descricao = "Clearence de Creatinina",
                            Status = "Pronto"
                        },
                        new Procedimento()
                        {
                            Descricao = "Tiroxina Livre",
                            Status = "NaoColetado"
                        },
                        new Procedimento()
                        {
                            Descricao = "Hemograma Completo",
                            Status = "Restrito"
                        }
                    }

                },
                new Atendimento()
                {
                    Codigo = "00301",
                    NomeMedico = "RENATO LIMA",
                    DataAtendimento = "25/03/2019",
                    Localizador = "12345",
                    Visao ="1",
                    Completo = "S"
                },
                new Atendimento()
                {
                    Codigo = "002201",
                    NomeMedico = "BRUNO COSTA",
                    DataAtendimento = "05/10/2018",
                    Localizador = "12345",
                    Visao = "1",
                    Completo = "S"
                }

            };
        }
    }
}
