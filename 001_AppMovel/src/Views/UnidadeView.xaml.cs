/*
 * Shows a list of units bound to UnidadeViewModel, opens a map page for a tapped unit that has
 * coordinates, and opens an external navigation app when a route message arrives. OnAppearing
 * subscribes to three MessagingCenter messages and refreshes data, and OnDisappearing removes
 * those subscriptions, so the alert and route handlers run only while the page is shown.
 * Coordinates are held as strings and parsed with the invariant culture, so a decimal point is
 * expected.
 */
using AppMovel.Models;
using AppMovel.ViewModels;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace AppMovel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnidadeView : ContentPage
    {
        public UnidadeViewModel UnidadeViewModel { get; set; }

        public UnidadeView()
        {
            InitializeComponent();

            UnidadeViewModel = new UnidadeViewModel();
            BindingContext = UnidadeViewModel;

            // The permission request is not awaited and its result is not read here; the tap
            // handler asks again and checks the status before opening the map.
            CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
        }

        public async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            var unidade = (Unidade)e.Item;
            ((ListView)sender).SelectedItem = null;

            if (string.IsNullOrWhiteSpace(unidade.Latitude) || string.IsNullOrWhiteSpace(unidade.Longitude))
                return;

            await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);

            PermissionStatus permissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);

            // Only Android stops on a denied permission; on other platforms the map page still
            // opens.
            if (Device.RuntimePlatform == Device.Android && permissionStatus != PermissionStatus.Granted)
                return;

            // Each coordinate is trimmed and then parsed, so " -23.55 " becomes -23.55. The full
            // unit list is passed along with the chosen unit's name and position.
            await Navigation.PushAsync(new UnidadeMapView(unidade.Nome, new Position(System.Convert.ToDouble(unidade.Latitude.Trim(), System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToDouble(unidade.Longitude.Trim(), System.Globalization.CultureInfo.InvariantCulture)), UnidadeViewModel.Unidades));
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            AssinarMensagens();

            // If units are already loaded, only the position is refreshed; an empty list triggers
            // a full load. The message refresh runs in both cases.
            if (UnidadeViewModel.Unidades.Count > 0)
            {
                UnidadeViewModel.AtualizarPosition();
            }
            else
            {
                await UnidadeViewModel.AtualizarUnidades();
            }

            await UnidadeViewModel.AtualizarMensagem();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            CancelarAssinatura();
        }

        void AssinarMensagens()
        {
            MessagingCenter.Subscribe<string>(this, "GpsDesligado", msg =>
            {
                DisplayAlert("Ops!", msg, "OK");
            });

            MessagingCenter.Subscribe<string>(this, "ErroDeConexao", msg =>
            {
                DisplayAlert("Erro de Conexão!", msg, "OK");
            });

            // Uses the unit's coordinate strings as they are, without parsing them, to build the
            // route link.
            MessagingCenter.Subscribe<Unidade>(this, "TracarRotaMessage", async unidade =>
            {
                if (unidade == null)
                    return;

                if (string.IsNullOrWhiteSpace(unidade.Latitude) || string.IsNullOrWhiteSpace(unidade.Longitude))
                {
                    await DisplayAlert("Unidades", "Destino selecionado não possui coordenadas definidas. Não é possível traçar rota.", "ok");
                    return;
                }

                var latitude = unidade.Latitude;
                var longitude = unidade.Longitude;

                switch (Device.RuntimePlatform)
                {
                    case Device.Android:
                        // Android hands a geo query to whatever app handles it, without asking the
                        // user to choose one.
                        Device.OpenUri(new System.Uri("geo:?q=" + latitude + "," + longitude));
                        break;
                    case Device.iOS:

                        // Choosing "Cancelar" or dismissing the sheet matches no named case, so
                        // the default branch returns without opening any link.
                        var acao = await DisplayActionSheet("Selecione!", "Cancelar", null, "Waze", "Mapas", "Google Maps");
                        var waypoints = string.Empty;

                        switch (acao)
                        {
                            case "Waze":
                                waypoints = "https://waze.com/ul?ll=" + latitude + "," + longitude + "&z=10&navigate=yes";
                                break;
                            case "Mapas":
                                waypoints = "http://maps.apple.com/?daddr=" + latitude + "," + longitude + "&dirflg=d";
                                break;
                            case "Google Maps":
                                waypoints = "http://maps.google.com/maps?daddr=" + latitude + "," + longitude + "&directionsmode=transit";
                                break;
                            default:
                                return;
                        }

                        Device.OpenUri(new System.Uri(waypoints));
                        break;
                }
            });
        }

        /// <summary>
        /// The message names and payload types must match those in AssinarMensagens for each
        /// subscription to be removed.
        /// </summary>
        void CancelarAssinatura()
        {
            MessagingCenter.Unsubscribe<string>(this, "GpsDesligado");
            MessagingCenter.Unsubscribe<string>(this, "ErroDeConexao");
            MessagingCenter.Unsubscribe<Unidade>(this, "TracarRotaMessage");
        }
    }
}
