/*
 * Builds a map whose region starts at the given position, 0.05 degrees each way, and pins every
 * unit whose coordinates are both non-blank; nome only sets the page title.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using AppMovel.Models;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace AppMovel.Views
{
    /// <summary>
    /// Mapa centrado na unidade escolhida, com um pino para cada unidade que tem coordenadas.
    /// </summary>
    public class UnidadeMapView : ContentPage
    {
        public UnidadeMapView(string nome, Position posicao, ObservableCollection<Unidade> unidades)
        {
            Title = nome;
            var mapa = new Map(new MapSpan(posicao, 0.05, 0.05));

            foreach (var unidade in unidades.Where(u => !string.IsNullOrWhiteSpace(u.Latitude) && !string.IsNullOrWhiteSpace(u.Longitude)))
            {
                mapa.Pins.Add(new Pin
                {
                    Label = unidade.Nome,
                    Address = unidade.Endereco?.EnderecoFormatado,
                    Position = new Position(double.Parse(unidade.Latitude.Trim(), CultureInfo.InvariantCulture), double.Parse(unidade.Longitude.Trim(), CultureInfo.InvariantCulture))
                });
            }

            Content = mapa;
        }
    }
}
