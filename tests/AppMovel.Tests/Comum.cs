// Base dos testes: um telefone stand-in novo por teste, com o app do laboratório, contra o servidor
// stand-in que stubs/testar.sh sobe. Os testes usam as entradas do telefone como uma pessoa.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Pacotes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AppMovel.Tests
{
    public abstract class TesteComTelefone : IDisposable
    {
        protected readonly Telefone.Telefone Tel;

        protected TesteComTelefone() : this("Beltalio") { }

        protected TesteComTelefone(string lab)
        {
            Aparelho.Offline = false;
            Aparelho.Posicao = null;
            Aparelho.PermissoesNegadas.Clear();
            Aparelho.VersaoAndroid = 13;
            AppMovel.Core.GlobalResources.Current.CacheDistancias = null;
            Tel = new Telefone.Telefone(lab);
        }

        // Cada linha como uma pessoa digitaria; devolve a última tela
        protected string Entrar(params string[] linhas) => linhas.Select(Tel.Entrar).ToList().LastOrDefault() ?? Tel.Tela;

        protected string Logar(string usuario, string senha) => Entrar($"1 {usuario}", $"2 {senha}", "3");

        // O número do item da tela que tem esse texto (o último número antes dele na linha)
        protected string Numero(string texto)
        {
            var linha = Tel.Tela.Split('\n').First(l => l.Contains(texto));
            var antes = linha.Substring(0, linha.IndexOf(texto, StringComparison.Ordinal));
            return Regex.Matches(antes, @"\[(\d+)\]").Last().Groups[1].Value;
        }

        protected T NoLaco<T>(Func<T> f) => Tel.NoLaco(f);

        public void Dispose() => Tel.Dispose();
    }
}
