/*
 * Lists the lab builds that ConfiguracaoFactory can configure. No values are assigned, so each
 * member's number follows its position: VELLATOR is 0 and BRARIVAN is 23, and reordering the list
 * shifts them.
 */
namespace Core.Enums
{
    public enum Laboratorios
    {
        VELLATOR,
        Beltalio,
        DNA,
        FAL,
        BRAMETOR,
        PREF_QUATETRA,
        ND,
        TEMP,
        PREF_SELMETIX_PE,
        RALRALIO,
        PREF_VALVOVEL,
        PREF_CABO_SANTO_TALNETO,
        ZALLEVEX,
        SELRINO,
        RENLAFEN,
        QUANOTEC,
        SEMI,
        SELNOTEC,
        GARVIVEL,
        VALMEMEX,
        WELLALIX,
        DorvoTor,
        RALTENOR,
        BRARIVAN
    }
}
