/*
 * Refreshes the stored units from the server: it fetches them, copies distance text from the
 * cached Distancia onto each unit by position, then replaces the local table. The distances are
 * whatever DistanceMatrixService.RotasUnidades last cached, matched to units only by index.
 */
using AppMovel.Core.Services;
using AppMovel.Data;
using AppMovel.Models;
using Microsoft.AppCenter.Crashes;
using System.Collections.Generic;

namespace AppMovel.Core
{
    public class UnidadesHelper
    {
        readonly UnidadesService _unidadesService;
        readonly UnidadeDAO _unidadeDAO;
        readonly RegistroDadosDAO _registroDadosDAO;

        public UnidadesHelper() : this(new UnidadesService(), new UnidadeDAO(), new RegistroDadosDAO()) { }

        public UnidadesHelper(UnidadesService unidadesService, UnidadeDAO unidadeDao, RegistroDadosDAO registroDadosDao)
        {
            _unidadesService = unidadesService;
            _unidadeDAO = unidadeDao;
            _registroDadosDAO = registroDadosDao;
        }        

        /// <summary>
        /// The order is fetch, attach distances, then replace. A failed fetch (null) leaves the
        /// stored units untouched and returns null.
        /// </summary>
        public List<Unidade> AtualizarUnidadesServidor()
        {
            List<Unidade> unidadesServidor = _unidadesService.GetAll();
            if (unidadesServidor == null) return null;
            unidadesServidor = AssociarRotas(unidadesServidor);
            _unidadeDAO.DeleteAll();
            _unidadeDAO.SaveAll(unidadesServidor);
            return unidadesServidor;
        }

        /// <summary>
        /// Unit i gets Distancias[i].distance.text, so cached entries must follow the fetched
        /// order. With three units and two entries, the third access throws and is reported, and
        /// the first two units keep their distances.
        /// </summary>
        List<Unidade> AssociarRotas(List<Unidade> unidades)
        {
            Distancia distancias = GlobalResources.Current?.CacheDistancias;
            // This runs before the cache check, so an empty list never clears the RegistroDadosDAO
            // records.
            if (unidades == null || unidades.Count == 0) return unidades;

            if (distancias == null)
            {
                // With no cached distances, every RegistroDadosDAO record is deleted and the units
                // are returned without distances set here.
                _registroDadosDAO.DeleteAll();
                return unidades;
            }

            try
            {
                for (var i = 0; i < unidades.Count; i++)
                    unidades[i].Distancia = distancias.Distancias[i].distance.text;
            }
            catch (System.Exception e)
            {
                // Isso acontece quando se troca a localização antes de entrar na aba das unidades de atendimento
                Crashes.TrackError(e);
            }

            return unidades;
        }
    }
}
