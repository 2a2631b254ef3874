using AppMovel.Core.Enums;

namespace AppMovel.Models
{
    /// <summary>
    /// Aba que o MainMenu abre.
    /// </summary>
    public class MenuViewModel
    {
        public TituloView TituloView { get; set; }
    }
}
