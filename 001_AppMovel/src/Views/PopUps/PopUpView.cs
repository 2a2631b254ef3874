/*
 * A popup that shows the user's profile picture, with buttons to replace it from the camera or the
 * gallery, or to close. TrocarFoto gets a MediaFile from the media plugin, saves it through
 * UsuarioDAO, sends AtualizarPerfilMessage so subscribers reload the picture, and then pops the
 * popup. A cancelled capture or pick returns null, which skips the save and the message but still
 * closes the popup.
 */
using System.Threading.Tasks;
using AppMovel.Data;
using AppMovel.Models;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace AppMovel.Views.PopUps
{
    /// <summary>
    /// Foto de perfil do usuário, com a escolha de tirar uma foto ou pegar uma da galeria.
    /// </summary>
    public class PopUpView : PopupPage
    {
        public PopUpView(Usuario usuario)
        {
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                Padding = 15,
                Children =
                {
                    new Image { Source = usuario.GetFotoPerfil, HeightRequest = 200 },
                    new Button { Text = "Tirar foto", Command = new Command(async () => await TrocarFoto(true)) },
                    new Button { Text = "Escolher da galeria", Command = new Command(async () => await TrocarFoto(false)) },
                    new Button { Text = "Cancelar", Command = new Command(async () => await PopupNavigation.Instance.PopAsync()) }
                }
            };
        }

        async Task TrocarFoto(bool camera)
        {
            await CrossMedia.Current.Initialize();
            MediaFile arquivo = camera
                ? await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions { Name = "perfil.jpg" })
                : await CrossMedia.Current.PickPhotoAsync();

            // Sem arquivo (cancelado) só fecha
            if (arquivo != null)
            {
                await new UsuarioDAO().SaveFotoPerfil(arquivo);
                // This is sent only after SaveFotoPerfil has completed, so a subscriber that reads
                // the stored picture gets the new one.
                MessagingCenter.Send(string.Empty, "AtualizarPerfilMessage");
            }
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
