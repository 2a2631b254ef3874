// Stands in for the Xamarin.Forms renderer's drawing: shows the visible pages as text and numbers
// what takes input (taps, buttons, entries, toolbar items, list rows and their actions, tabs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Core;
using UglyToad.PdfPig;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Telefone
{
    sealed class Desenho
    {
        // O que cada número faz; recebe o texto digitado (null num toque).
        public readonly List<Action<string>> Acoes = new List<Action<string>>();
        readonly StringBuilder sb = new StringBuilder();
        const char Icone = '\u0001';   // marca as partes que são só um ícone
        static Dictionary<string, string> nomesIcones;

        // A página e as que ela mostra (a atual da navegação, a aba atual).
        public static IEnumerable<Page> Cadeia(Page p)
        {
            for (; p != null; p = (p as IPageContainer<Page>)?.CurrentPage)
                yield return p;
        }

        // Popups (Rg.Plugins.Popup) ficam sobre a página de baixo sem escondê-la.
        public static bool EPopup(Page p)
        {
            for (var t = p.GetType(); t != null; t = t.BaseType)
                if (t.Name == "PopupPage")
                    return true;
            return false;
        }

        public static IEnumerable<Element> Visiveis(Element e) => e is VisualElement { IsVisible: false } ? new Element[0]
            : new[] { e }.Concat(e is Layout l ? ((ILayoutController)l).Children.SelectMany(Visiveis) : new Element[0]);

        public string Desenhar(Application app)
        {
            sb.AppendLine("----------------------------------------");
            Pagina(app.MainPage);
            foreach (var modal in app.MainPage.Navigation.ModalStack)
            {
                sb.AppendLine(EPopup(modal) ? "---- popup ----" : "---- janela ----");
                Pagina(modal);
            }
            return sb.ToString();
        }

        int Registrar(Action<string> acao)
        {
            Acoes.Add(acao);
            return Acoes.Count;
        }

        void Pagina(Page raiz)
        {
            var cadeia = Cadeia(raiz).ToList();
            foreach (var abas in cadeia.OfType<TabbedPage>())
                sb.AppendLine("Abas: " + string.Join(" | ", abas.Children.Select(f =>
                    $"[{Registrar(_ => abas.CurrentPage = f)}] {f.Title}" + (f == abas.CurrentPage ? " (atual)" : ""))));
            foreach (var nav in cadeia.OfType<NavigationPage>().Where(n => n.CurrentPage != null && NavigationPage.GetHasNavigationBar(n.CurrentPage)))
            {
                var titulo = NavigationPage.GetTitleView(nav.CurrentPage) is View tv ? Juntar(Inline(tv), true) : nav.CurrentPage.Title;
                // The back arrow depends only on the depth of the stack. A page with
                // NavigationPage.HasBackButton set to false still shows it here, unlike on
                // Android.
                sb.AppendLine("== " + (nav.StackDepth > 1 ? "← " : "") + titulo + " ==");
            }
            var itens = cadeia.SelectMany(p => p.ToolbarItems).ToList();
            if (itens.Count > 0)
                sb.AppendLine("Barra: " + string.Join("  ", itens.Select(i => $"[{Registrar(_ => ((IMenuItemController)i).Activate())}] {i.Text}")));
            if (cadeia.Last() is ContentPage { Content: View conteudo })
                Bloco(conteudo);
        }

        void Linha(string texto)
        {
            if (!string.IsNullOrWhiteSpace(texto))
                sb.AppendLine(texto);
        }

        // Cada coisa numa linha; linhas horizontais e áreas de toque numa linha só.
        void Bloco(Element e)
        {
            if (e is VisualElement { IsVisible: false })
                return;
            if (e is ListView lv)
                Lista(lv);
            else if (e is PdfWebView pdf)
                Pdf(pdf);
            else if (e is Map mapa)
            {
                sb.AppendLine("Mapa:");
                foreach (var pin in mapa.Pins)
                    sb.AppendLine(FormattableString.Invariant($"  * {pin.Label} | {pin.Address} | {pin.Position.Latitude}, {pin.Position.Longitude}"));
            }
            else if (e is Layout l && !Tocavel(e) && !(e is StackLayout { Orientation: StackOrientation.Horizontal }))
                foreach (var f in ((ILayoutController)l).Children)
                    Bloco(f);
            else
                Linha(Juntar(Inline(e), false));
        }

        List<string> Inline(Element e, List<string> partes = null)
        {
            partes = partes ?? new List<string>();
            if (e is VisualElement { IsVisible: false })
                return partes;
            if (!Tocavel(e))
                return Conteudo(e, partes);
            var n = Registrar(_ => Tocar((View)e, (View)e));
            partes.Add($"[{n}] " + Juntar(Conteudo(e, new List<string>()), true) + Desativado(e));
            return partes;
        }

        List<string> Conteudo(Element e, List<string> partes)
        {
            // Only the kinds of element below produce text. Any other view that is not a layout,
            // such as a Picker, Switch, CheckBox, CollectionView or plain WebView, adds nothing
            // and gets no number, although the Android renderer would show it. An Image appears
            // only when its source is a FileImageSource.
            switch (e)
            {
                case Label { FormattedText: FormattedString texto } l:
                    foreach (var span in texto.Spans)
                        partes.Add(Tocavel(span) ? $"[{Registrar(_ => Tocar(span, l))}] " + Juntar(new List<string> { Peca(span.Text) }, true) : Peca(span.Text));
                    break;
                case Label l:
                    partes.Add(Peca(l.Text));
                    break;
                case InputView iv:
                    partes.Add($"[{Registrar(t => Digitar(iv, t))}] {Campo(iv)}" + Desativado(iv));
                    break;
                case Button b:
                    // A tap here raises only Clicked through SendClicked. The Pressed and Released
                    // events, which a real tap on an Android button also raises, never fire.
                    partes.Add($"[{Registrar(_ => { if (Pode(b)) ((IButtonController)b).SendClicked(); })}] [ " + Juntar(new List<string> { Peca(b.Text) }, true) + " ]" + Desativado(b));
                    break;
                case ActivityIndicator { IsRunning: true }:
                    partes.Add("(carregando...)");
                    break;
                case Image { Source: FileImageSource arquivo }:
                    partes.Add(Icone + "{" + Path.GetFileNameWithoutExtension(arquivo.File) + "}");
                    break;
                case Layout l:
                    foreach (var f in ((ILayoutController)l).Children)
                        Inline(f, partes);
                    break;
            }
            return partes;
        }

        // Junta as partes; os ícones só aparecem quando não há texto (ex.: um botão só com ícone).
        static string Juntar(List<string> partes, bool manterIcones)
        {
            partes = partes.Where(p => !string.IsNullOrWhiteSpace(p)).ToList();
            var textos = partes.Where(p => p[0] != Icone).ToList();
            return textos.Count > 0 ? string.Join(" ", textos) : manterIcones ? string.Join(" ", partes.Select(p => p.Substring(1))) : "";
        }

        static string Peca(string texto)
        {
            texto = texto?.Trim();
            if (string.IsNullOrEmpty(texto))
                return null;
            if (texto.Length == 1 && texto[0] >= '\uE000' && texto[0] <= '\uF8FF')
                return Icone + "{" + NomeIcone(texto) + "}";
            return string.Join(" ", texto.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
        }

        // O nome do ícone na classe Icons do app (ou o código do caractere).
        static string NomeIcone(string c)
        {
            if (nomesIcones == null)
            {
                nomesIcones = new Dictionary<string, string>();
                var icons = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("AppMovel.Core.Icons")).FirstOrDefault(t => t != null);
                foreach (var campo in icons?.GetFields() ?? new System.Reflection.FieldInfo[0])
                    if (campo.IsStatic && campo.GetValue(null) is string v)
                        nomesIcones.TryAdd(v, campo.Name);
            }
            return nomesIcones.TryGetValue(c, out var nome) ? nome : ((int)c[0]).ToString("x4");
        }

        static string Campo(InputView iv)
        {
            var dica = (iv as Entry)?.Placeholder ?? (iv as SearchBar)?.Placeholder ?? (iv as Editor)?.Placeholder ?? "Campo";
            var texto = string.IsNullOrEmpty(iv.Text) ? "____" : iv is Entry { IsPassword: true } ? new string('•', iv.Text.Length) : iv.Text;
            return $"{dica}: {texto}";
        }

        static bool Tocavel(GestureElement e) => e.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
        static bool Tocavel(Element e) => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static bool Habilitado(Element e)
        {
            for (; e != null; e = e.Parent)
                if (e is VisualElement { IsEnabled: false })
                    return false;
            return true;
        }

        static string Desativado(Element e) => Habilitado(e) ? "" : " (desativado)";

        static bool Pode(Element e)
        {
            if (!Habilitado(e))
                Cabeca.Avisar("Está desativado: o toque não faz nada.");
            return Habilitado(e);
        }

        // Toque numa view ou num trecho (Span) de um Label: o remetente é a view.
        static void Tocar(Element alvo, View view)
        {
            if (Pode(view))
                foreach (var tap in ((IGestureRecognizers)alvo).GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    tap.SendTapped(view);
        }

        /// <summary>
        /// The text is set in one assignment, so TextChanged fires once for the whole text, and an
        /// Entry never raises Completed. Only a SearchBar also gets its search action, which on
        /// Android comes from the keyboard's search key.
        /// </summary>
        static void Digitar(InputView iv, string texto)
        {
            if (!Pode(iv))
                return;
            if (texto != null)
                iv.Text = texto;
            (iv as SearchBar)?.OnSearchButtonPressed();
        }

        /// <summary>
        /// Only the rows are drawn here; the Header and Footer of the ListView are left out.
        /// </summary>
        void Lista(ListView lv)
        {
            var linhas = lv.TemplatedItems;
            sb.AppendLine("Lista:" + (lv.IsRefreshing ? " (atualizando...)" : "") + (linhas.Count == 0 ? " (vazia)" : ""));
            for (int i = 0; i < linhas.Count; i++)
            {
                var (indice, celula) = (i, linhas[i]);
                var n = Registrar(_ => lv.NotifyRowTapped(indice, celula));
                var partes = celula is TextCell tc ? new List<string> { Peca(tc.Text), Peca(tc.Detail) } : Inline((celula as ViewCell)?.View ?? new ContentView());
                var acoes = celula.ContextActions.Select(m => $"[{Registrar(_ => ((IMenuItemController)m).Activate())}] {m.Text}").ToList();
                sb.AppendLine($"  [{n}] " + Juntar(partes, true) + (acoes.Count > 0 ? "   ações: " + string.Join(" ", acoes) : ""));
            }
        }

        void Pdf(PdfWebView pdf)
        {
            sb.AppendLine("PDF: " + pdf.Uri);
            var caminho = pdf.Uri != null && pdf.Uri.StartsWith("file:") ? new Uri(pdf.Uri).LocalPath : pdf.Uri;
            if (!File.Exists(caminho))
                return;
            try
            {
                using (var doc = PdfDocument.Open(caminho))
                    foreach (var linha in doc.GetPages().SelectMany(p => ContentOrderTextExtractor.GetText(p).Split('\n')))
                        Linha("  | " + linha.TrimEnd());
            }
            catch (Exception e)
            {
                sb.AppendLine("  (PDF ilegível: " + e.Message + ")");
            }
        }
    }
}
