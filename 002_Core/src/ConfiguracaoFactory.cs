/*
 * Maps each lab in Enums.Laboratorios to a new Configuracao holding its provider code, display
 * name, main color, push ids and doctor-view flags. Every call builds a fresh instance, and
 * nothing is cached. Most arguments are positional: the sixth value is the Android doctor-view
 * flag, and the optional seventh is the iOS flag, which defaults to false when left out. Values
 * outside the named enum members fall to the default branch and throw.
 */
using System;
using Xamarin.Forms;

namespace Core
{
    public class ConfiguracaoFactory
    {
        /// <summary>
        /// All 24 enum members have a case, so only a value cast from an integer outside the
        /// declared set, such as (Laboratorios)99, reaches the exception.
        /// </summary>
        public static Configuracao ObterConfiguracao(Enums.Laboratorios laboratorio)
        {
            switch (laboratorio)
            {
                // This is the only case written with named arguments, and it turns the doctor view
                // on for both platforms.
                case Enums.Laboratorios.VELLATOR:
                    var corVELLATOR = Color.FromHex("CC0000");
                    return
                        new Configuracao("210",
                            "VELLATOR",
                            corVELLATOR,
                            oneSignalIdAndoid: "<onesignal-android-app-id>",
                            oneSignaliOS: "<onesignal-ios-app-id>",
                            visaoDoMedicoHabilitadaAndroid: true,
                            visaoDoMedicoHabilitadaiOS: true
                            );
                // Only one bool is passed, so the doctor view is on for Android and, through the
                // default parameter, off for iOS.
                case Enums.Laboratorios.Beltalio:
                    var corBeltalio = Color.FromHex("263868");
                    return
                        new Configuracao("161",
                            "Beltalio",
                            corBeltalio,
                            "<onesignal-android-app-id>",
                            "<onesignal-ios-app-id>",
                            true);
                // False turns the doctor view off on Android, and the omitted seventh argument
                // keeps it off on iOS too.
                case Enums.Laboratorios.DNA:
                    var corDNA = Color.FromHex("003399");
                    return
                        new Configuracao("9305",
                            "Laboratorio Beta",
                            corDNA,
                            "<onesignal-android-app-id>",
                            "<onesignal-ios-app-id>",
                            false);
                // The iOS id is an empty string, so OneSignalId returns empty when this build runs
                // on iOS.
                case Enums.Laboratorios.FAL:
                    var corFAL = Color.FromHex("cc3539");
                    return
                        new Configuracao("74",
                            "Laboratorio Gama",
                            corFAL,
                            "<onesignal-android-app-id>",
                            "",
                            false);
                // A single true turns the doctor view on for Android only.
                case Enums.Laboratorios.ND:
                    var corND = Color.FromHex("4c9900");
                    return
                        new Configuracao("1",
                            "Lab.ND",
                            corND,
                            "<onesignal-android-app-id>",
                            "<onesignal-ios-app-id>",
                            true);
                // Both platforms have push ids, but the doctor view is off on both.
                case Enums.Laboratorios.BRAMETOR:
                    var corBRAMETOR = Color.FromHex("5b832d");
                    return
                        new Configuracao("1221",
                            "BRAMETOR",
                            corBRAMETOR,
                            "<onesignal-android-app-id>",
                            "<onesignal-ios-app-id>", false);
                // Android push id only, and the doctor view is off on every platform.
                case Enums.Laboratorios.PREF_QUATETRA:
                    var corFrefQuatetra = Color.FromHex("224276");
                    return
                        new Configuracao("9749",
                            "FrefQuatetra",
                            corFrefQuatetra,
                            "<onesignal-android-app-id>",
                            "", false);
                // Same shape as the previous case: an empty iOS push id and the doctor view off.
                case Enums.Laboratorios.PREF_SELMETIX_PE:
                    var corFrefSelmetix = Color.FromHex("2D9846");
                    return
                        new Configuracao("9757",
                            "FrefSelmetix",
                            corFrefSelmetix,
                            "<onesignal-android-app-id>",
                            "", false);
                // Push ids are set for both platforms, but the doctor view is off everywhere.
                case Core.Enums.Laboratorios.RALRALIO:
                    var corRalralio = Color.FromHex("00C1C8");
                    return
                        new Configuracao("218",
                            "Ralralio",
                            corRalralio,
                            "<onesignal-android-app-id>",
                            "<onesignal-ios-app-id>", false);
                case Core.Enums.Laboratorios.PREF_VALVOVEL:
                    var corPrefValvovel = Color.FromHex("00AFAB");
                    return
                        new Configuracao("9761",
                            "PrefValvovel",
                            corPrefValvovel,
                            "<onesignal-android-app-id>",
                            "", false);
                case Core.Enums.Laboratorios.PREF_CABO_SANTO_TALNETO:
                    var corPrefCaboSantoDortelin = Color.FromHex("00B8BF");
                    return
                        new Configuracao("9689",
                            "PrefCaboSantoDortelin",
                            corPrefCaboSantoDortelin,
                            "<onesignal-android-app-id>",
                            "", false);
                case Core.Enums.Laboratorios.ZALLEVEX:
                    var corZALLEVEX = Color.FromHex("2185BD");
                    return
                        new Configuracao("85",
                            "ZALLEVEX",
                            corZALLEVEX,
                            "<onesignal-android-app-id>",
                            "<onesignal-ios-app-id>", false);
                // Passing true twice turns the doctor view on for both Android and iOS; most cases
                // below follow this form.
                case Core.Enums.Laboratorios.SELRINO:
                    var corSelrino = Color.FromHex("9A153E");
                    return
                        new Configuracao("217",
                            "Selrino",
                            corSelrino,
                            "<onesignal-android-app-id>",
                            "<onesignal-ios-app-id>", true, true);
                case Core.Enums.Laboratorios.RENLAFEN:
                    var corRenlafen = Color.FromHex("D8262E");
                    return
                        new Configuracao("9693",
                            "Renlafen",
                            corRenlafen,
                            "<onesignal-android-app-id>",
                            "<onesignal-ios-app-id>", true, true);
                case Core.Enums.Laboratorios.QUANOTEC:
                    // The same provider code "159" is used by QUANOTEC and SEMI, so both builds
                    // hit the same provider in every URL.
                    var corQUANOTEC = Color.FromHex("862D26");
                    return
                        new Configuracao("159",
                            "QUANOTEC",
                            corQUANOTEC,
                            "<onesignal-android-app-id>",
                            "", true, true);
                // Apart from the name and color, these arguments match the case above.
                case Core.Enums.Laboratorios.SEMI:
                    var corSEMI = Color.FromHex("000077");
                    return
                        new Configuracao("159",
                            "Laboratorio Sigma",
                            corSEMI,
                            "<onesignal-android-app-id>",
                            "", true, true);
                case Core.Enums.Laboratorios.SELNOTEC:
                    var corSelnoTec = Color.FromHex("1A9596");
                    return
                        new Configuracao("9797",
                            "SelnoTec",
                            corSelnoTec,
                            "<onesignal-android-app-id>",
                            "", true, true);
                // Both push ids are set, and the doctor view is on for both platforms.
                case Core.Enums.Laboratorios.GARVIVEL:
                    var corGarvivel = Color.FromHex("EC3237");
                    return
                        new Configuracao("9807",
                            "Garvivel",
                            corGarvivel,
                            "<onesignal-android-app-id>",
                            "<onesignal-ios-app-id>", true, true);
                case Core.Enums.Laboratorios.VALMEMEX:
                    var corVALMEMEX = Color.FromHex("006638");
                    return
                        new Configuracao("9813",
                            "VALMEMEX",
                            corVALMEMEX,
                            "<onesignal-android-app-id>",
                            "<onesignal-ios-app-id>", true, true);
                // From here on the hex strings carry a leading '#'; Color.FromHex accepts either
                // form, so they parse the same way as the earlier ones.
                case Core.Enums.Laboratorios.WELLALIX:
                    var corWELLALIX = Color.FromHex("#216A7D");
                    return
                        new Configuracao("9811",
                            "Wellalix",
                            corWELLALIX,
                            "<onesignal-android-app-id>",
                            "", true, true);
                case Core.Enums.Laboratorios.DorvoTor:
                    var corDorvoTor = Color.FromHex("#000066");
                    return
                        new Configuracao("9302",
                            "DorvoTor",
                            corDorvoTor,
                            "<onesignal-android-app-id>",
                            "", true, true);
                case Core.Enums.Laboratorios.RALTENOR:
                    var corRALTENOR = Color.FromHex("#3B8C4D");
                    return
                        new Configuracao("9819",
                            "RALTENOR",
                            corRALTENOR,
                            "<onesignal-android-app-id>",
                            "", true, true);
                // The display name differs from the enum member name, and NomePrestador carries
                // the string passed here.
                case Core.Enums.Laboratorios.BRARIVAN:
                    var corBRARIVAN = Color.FromHex("#2FB6BC");
                    return
                        new Configuracao("9803",
                            "PRO-ANALYSIS",
                            corBRARIVAN,
                            "<onesignal-android-app-id>",
                            "", true, true);
                // Both push ids are empty, so OneSignalId returns an empty string on every
                // platform, and the doctor view is off.
                case Core.Enums.Laboratorios.TEMP:
                    var corTemp = Color.FromHex("4c9900");
                    return
                        new Configuracao("999999(",
                            "TEMP",
                            corTemp,
                            "",
                            "", false);
                // The exception carries both the parameter name and the value that had no case.
                default:
                    throw new ArgumentOutOfRangeException(nameof(laboratorio), laboratorio, "Laboratório não definido");
            }
        }
    }
}
