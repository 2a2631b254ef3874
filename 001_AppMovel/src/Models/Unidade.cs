/*
 * Lab unit as stored in SQLite and listed on screen, with its address kept in a JSON column. The
 * view binds to DistanciaCidade and to commands that dial the phone or ask, through
 * MessagingCenter, for a route to the unit.
 */
using System;
using System.Windows.Input;
using Newtonsoft.Json;
using SQLite;
using Xamarin.Forms;

namespace AppMovel.Models
{
    public class Unidade
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Nome { get; set; }
        public string Telefone { get; set; }
        // Coordenadas em texto, com ponto decimal
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string Distancia { get; set; }

        // O endereço fica guardado em json, para continuar na tela depois de lido do SQLite
        [JsonIgnore]
        public string EnderecoJson { get; set; }

        [Ignore]
        public Endereco Endereco
        {
            // Deserialized on every get, so editing a field of the returned Endereco is lost.
            // Assign a whole new Endereco to keep a change.
            get => string.IsNullOrWhiteSpace(EnderecoJson) ? null : JsonConvert.DeserializeObject<Endereco>(EnderecoJson);
            set => EnderecoJson = value == null ? null : JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// For example, Distancia "3,2 km" and Cidade "X" give "3,2 km - X"; a blank distance shows
        /// only the city.
        /// </summary>
        public string DistanciaCidade => string.IsNullOrWhiteSpace(Distancia) ? Endereco?.Cidade : $"{Distancia} - {Endereco?.Cidade}";

        public ICommand LigarCommand => new Command(() => Device.OpenUri(new Uri("tel:" + Telefone)));

        public ICommand RotaCommand => new Command(() => MessagingCenter.Send(this, "TracarRotaMessage"));
    }

    public class Endereco
    {
        public string Logradouro { get; set; }
        public string Numero { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string Uf { get; set; }

        public string EnderecoFormatado => $"{Logradouro}, {Numero} - {Bairro}, {Cidade}/{Uf}";
    }
}
