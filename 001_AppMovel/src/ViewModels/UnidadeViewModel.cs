/*
 * Backs the units tab. Units start from the local database, are replaced by the server's list when
 * one arrives, and then get a distance from the device's position. Distances come from one
 * Distance Matrix request whose results match units by list position. A missing connection or
 * disabled GPS is reported through MessagingCenter instead of thrown, and a successful distance
 * update records the access time in RegistroDados.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using AppMovel.Core;
using AppMovel.Core.Services;
using AppMovel.Data;
using AppMovel.Models;
using Microsoft.AppCenter.Crashes;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Xamarin.Forms;

namespace AppMovel.ViewModels
{
    public class UnidadeViewModel : BaseViewModel
    {
        ObservableCollection<Unidade> _unidades = new UnidadeDAO().GetAll();
        public ObservableCollection<Unidade> Unidades { get => _unidades; set => Definir(ref _unidades, value); }

        public ICommand AtualizarCommand => new Command(async () =>
        {
            Atualizando = true;
            await AtualizarUnidades();
            Atualizando = false;
        });

        /// <summary>
        /// Busca as unidades no servidor e depois as distâncias; offline ficam as guardadas.
        /// </summary>
        public async Task AtualizarUnidades()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                MessagingCenter.Send("Ocorreu um erro de comunicação com o servidor.\r\nPor favor verifique a sua conexão e tente novamente mais tarde.", "ErroDeConexao");
                return;
            }

            var unidades = new UnidadesHelper().AtualizarUnidadesServidor();
            // A null from the helper keeps the current list, and distances are still refreshed for
            // it.
            if (unidades != null)
                Unidades = new ObservableCollection<Unidade>(unidades);

            await AtualizarDistancias();
        }

        /// <summary>
        /// Declared async void so the page can call it without awaiting; AtualizarDistancias
        /// catches its own errors after the GPS check.
        /// </summary>
        public async void AtualizarPosition() => await AtualizarDistancias();

        /// <summary>
        /// Distância da posição do aparelho até cada unidade, na ordem da lista.
        /// </summary>
        async Task AtualizarDistancias()
        {
            if (!CrossGeolocator.Current.IsGeolocationAvailable || !CrossGeolocator.Current.IsGeolocationEnabled)
            {
                MessagingCenter.Send("Ative a localização do aparelho para ver a distância até as unidades.", "GpsDesligado");
                return;
            }

            try
            {
                var posicao = await CrossGeolocator.Current.GetPositionAsync();
                var distancia = await new DistanceMatrixService().RotasUnidades(posicao, Unidades);
                // Pairs by index: element i belongs to unit i, and any extra elements or units are
                // skipped. A null distance leaves Distancia null.
                for (var i = 0; i < Unidades.Count && i < distancia.Distancias.Count; i++)
                    Unidades[i].Distancia = distancia.Distancias[i].distance?.text;
                // Unidade does not raise change events, so a new collection is assigned to make
                // the list redraw with the new distance texts.
                Unidades = new ObservableCollection<Unidade>(Unidades);

                var registroDao = new RegistroDadosDAO();
                // Clears the table first so it holds a single record: the latest access.
                registroDao.DeleteAll();
                registroDao.Save(new RegistroDados { UltimoAcesso = DateTime.Now });
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }
    }
}
