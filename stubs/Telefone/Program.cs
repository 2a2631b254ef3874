// Stands in for starting the app on an Android phone: `dotnet run --project stubs/Telefone [LAB]
// [--gps LAT,LNG] [--negar PERMISSAO] [--offline] [--android N] [--dados PASTA]`, then one input
// line at a time (typed or piped from a file).
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Pacotes;

namespace Telefone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            var lab = "Beltalio";
            var dados = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AppMovel");
            var i = 0;
            if (args.Length > 0 && !args[0].StartsWith("--"))
                lab = args[i++];
            try
            {
                for (; i < args.Length; i++)
                    switch (args[i])
                    {
                        case "--gps":
                            var gps = args[++i].Split(',');
                            Aparelho.Posicao = (double.Parse(gps[0], CultureInfo.InvariantCulture), double.Parse(gps[1], CultureInfo.InvariantCulture));
                            break;
                        case "--negar": Aparelho.PermissoesNegadas.Add(args[++i]); break;
                        case "--offline": Aparelho.Offline = true; break;
                        case "--android": Aparelho.VersaoAndroid = int.Parse(args[++i]); break;
                        case "--dados": dados = args[++i]; break;
                        default: throw new ArgumentException("Opção desconhecida: " + args[i]);
                    }
                Telefone.Laboratorio(lab);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine("Uso: Telefone [LAB] [--gps LAT,LNG] [--negar Location|Storage] [--offline] [--android N] [--dados PASTA]");
                return 1;
            }

            using (var telefone = new Telefone(lab, dados))
            {
                Console.WriteLine(telefone.Tela);
                string linha;
                while ((linha = Console.ReadLine()) != null && linha.Trim() != "sair")
                {
                    if (Console.IsInputRedirected)
                        Console.WriteLine("> " + linha);
                    Console.WriteLine(telefone.Entrar(linha));
                }
            }
            return 0;
        }
    }
}
