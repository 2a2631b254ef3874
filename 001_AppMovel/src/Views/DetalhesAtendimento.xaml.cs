/*
 * Shows one service record and its list of procedures, binding the XAML to this page's own
 * properties. When the record is not marked incomplete, the constructor adds two toolbar actions.
 * One opens the result PDF in a new page. The other resolves a file path for the logged-in user's
 * result and passes it to the platform share service. Tapping a procedure row only clears the
 * list's selection.
 */
using Xamarin.Forms;
using AppMovel.Models;
using System.Collections.Generic;
using System;
using AppMovel.Models.ServicoPulse.Pedido;
using AppMovel.Data;
using ZXing;
using AppMovel.Core;
using ImageCircle.Forms.Plugin.Abstractions;
using AppMovel.Models.ServicoPulse;
using AppMovel.Core.Utils;
using Rg.Plugins.Popup.Services;

namespace AppMovel.Views
{
    public partial class DetalhesAtendimento : ContentPage
    {
        public Atendimento Atendimento { get; set; }

        public List<Procedimento> Procedimentos { get; set; }

        public string Exames
        {
            get
            {
                // With three procedures this yields "3 Exame(s) Solicitado(s)"; an empty list
                // gives an empty string, so the label shows nothing.
                if (Procedimentos.Count > 0)
                {
                    return string.Format("{0} Exame(s) Solicitado(s)", Procedimentos.Count);
                }
                return string.Empty;
            }
        }

        public DetalhesAtendimento(Atendimento atendimento)
        {
            // Any value other than exactly "N", including null, counts as complete and adds the
            // result and share actions.
            if (atendimento.Completo != "N")
            {
                this.ToolbarItems.Add(new ToolbarItem
                {
                    IconImageSource = new FileImageSource { File = "ic_pdf.png" },
                    Text = "Resultado",
                    Command = new Command(async () =>
                    {
                        await Navigation.PushAsync(new ResultadoView(new PdfDocEntity(atendimento)));
                    }),
                    Priority = 1,
                    Order = ToolbarItemOrder.Primary
                });
                this.ToolbarItems.Add(new ToolbarItem
                {
                    IconImageSource = new FileImageSource { File = "ic_share.png" },
                    Text = "Compartilhar",
                    Command = new Command(async () =>
                    {
                        // On an OS major version of 13 or above, sharing skips the storage
                        // permission request entirely.
                        if (Xamarin.Essentials.DeviceInfo.Version.Major >= 13)
                        {
                            Login login = new UsuarioDAO().GetLoginUsuarioLogado();
                            string resultado = await FileManager.PathResultado(new PdfDocEntity(atendimento), login);
                            await DependencyService.Get<global::Core.IShare>().Show("Compartilhar", "Compartilhar Resultado", resultado);
                        }
                        else
                        {
                            var permission = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                            // The status is read again after the request. Sharing runs only if it
                            // is Granted; otherwise the command ends silently with no message.
                            var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Storage);

                            if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                            {
                                Login login = new UsuarioDAO().GetLoginUsuarioLogado();
                                string resultado = await FileManager.PathResultado(new PdfDocEntity(atendimento), login);
                                await DependencyService.Get<global::Core.IShare>().Show("Compartilhar", "Compartilhar Resultado", resultado);
                            }
                        }
                    }),
                    Priority = 1,
                    Order = ToolbarItemOrder.Primary
                });
            }

            Atendimento = atendimento;
            Procedimentos = atendimento.Procedimentos;
            // The properties are assigned and the binding context is set before
            // InitializeComponent, so the XAML bindings find their values when the layout is
            // built.
            BindingContext = this;
            InitializeComponent();
        }

        private void OnClickProcedimentos(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }
            ((ListView)sender).SelectedItem = null;
        }
    }
}
