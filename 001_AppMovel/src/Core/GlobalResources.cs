/*
 * Holds app-wide state in one static instance, Current. Only ContadorNotificacao raises
 * PropertyChanged, so bindings follow the unread count that view models write into it. The other
 * properties are plain, and a binding to them will not see later changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using AppMovel.Models;

namespace AppMovel.Core
{
    /// <summary>
    /// Estado compartilhado do app; a barra de título se liga ao contador de notificações.
    /// </summary>
    public class GlobalResources : INotifyPropertyChanged
    {
        public static GlobalResources Current { get; } = new GlobalResources();

        string _contadorNotificacao;
        public string ContadorNotificacao
        {
            get => _contadorNotificacao;
            // Raises the event on every set, even when the value has not changed.
            set { _contadorNotificacao = value; OnPropertyChanged(); }
        }

        public bool VisaoDoMedicoHabilitada { get; set; }
        public string OneSignalId { get; set; }
        public Distancia CacheDistancias { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged([CallerMemberName] string nome = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nome));
    }
}
