/*
 * Fetches distances from a position to a list of units in one request. The result is cached in
 * GlobalResources.Current.CacheDistancias, where UnidadesHelper.AssociarRotas reads it.
 */
using AppMovel.Models;
using AppMovel.Models.ServicoGoogle;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Geolocator.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;

namespace AppMovel.Core.Services
{
    public class DistanceMatrixService
    {
        public async Task<Distancia> RotasUnidades(Position position, ObservableCollection<Unidade> unidades)
        {
            // A null list returns null without a request and leaves the cache as it was.
            if (unidades == null) return null;

            using (var client = new HttpClient())
            {
                // GetStringAsync throws on a non-success status and nothing here catches it, so
                // the caller gets the exception and the previous cache stays.
                string content = await client.GetStringAsync(Util.BuildUriGoogleMatrix(position, unidades));

                Distancia distancia = JsonConvert.DeserializeObject<Distancia>(content);

                GlobalResources.Current.CacheDistancias = distancia;

                return distancia;
            }
        }

        /// <summary>
        /// Builds one row holding a 100 KM element per unit.
        /// </summary>
        Distancia MOCK_DISTACIA(ObservableCollection<Unidade> unidades)
        {
            Distancia distancia = new Distancia();
            distancia.rows = new List<Row>();
            distancia.rows.Add(new Row());
            distancia.rows[0].elements = new List<Element>();

            foreach(Unidade u in unidades)
            {
                distancia.rows[0].elements.Add(new Element()
                {
                    distance = new Distance()
                    {
                        text = "100 KM"
                    }                    
                });
            }
            return distancia;
        }
    }
}
