namespace AppMovel.Core.Enums
{
    /// <summary>
    /// Abas do MainMenu na ordem de BuildMenu; Redirect usa o valor como índice.
    /// </summary>
    public enum TituloView
    {
        Atendimentos = 0,
        Unidades = 1,
        Usuarios = 2
    }
}
