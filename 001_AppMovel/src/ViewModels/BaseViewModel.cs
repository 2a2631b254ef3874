/*
 * Common base for the tab view models. It provides a setter that notifies bindings, the lab
 * message banner loaded from local storage when the object is built, a refresh flag and a command
 * that opens links.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using AppMovel.Core;
using AppMovel.Data;
using AppMovel.Models;
using Xamarin.Forms;

namespace AppMovel.ViewModels
{
    /// <summary>
    /// Base das view models das abas, com a faixa da mensagem do laboratório.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Definir<T>(ref T campo, T valor, [CallerMemberName] string nome = null)
        {
            // Equal values raise nothing, so bindings see only real changes.
            if (EqualityComparer<T>.Default.Equals(campo, valor)) return;
            campo = valor;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nome));
        }

        /// <summary>
        /// Runs in a field initializer, so every derived view model reads the stored message before
        /// its own constructor body.
        /// </summary>
        MensagemApp _mensagemApp = new MensagemAppDAO().GetMessage();
        public MensagemApp MensagemApp { get => _mensagemApp; set => Definir(ref _mensagemApp, value); }

        bool _atualizando;
        public bool Atualizando { get => _atualizando; set => Definir(ref _atualizando, value); }

        /// <summary>
        /// Blank links do nothing; a link that is not an absolute URI makes new Uri throw.
        /// </summary>
        public ICommand ClickCommand => new Command<string>(link =>
        {
            if (!string.IsNullOrWhiteSpace(link))
                Device.OpenUri(new Uri(link));
        });

        /// <summary>
        /// Busca a mensagem no servidor; numa falha fica a que está guardada.
        /// </summary>
        public Task AtualizarMensagem()
        {
            var mensagem = new MensagemAppHelper().AtualizarMensagemServidor();
            // A null from the server falls back to the stored message, which is read again from
            // the DAO.
            MensagemApp = mensagem ?? new MensagemAppDAO().GetMessage();
            return Task.CompletedTask;
        }
    }
}
