// Stand-in for the Plugin.Permissions package (not served by NuGet): every permission is granted unless its name is in Aparelho.PermissoesNegadas.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Pacotes;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static Permissoes Current { get; } = new Permissoes();
    }

    public class Permissoes
    {
        /// <summary>
        /// No dialog is shown here; the real plugin asks the device's user before it answers.
        /// </summary>
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            return Task.FromResult(permissions.Distinct().ToDictionary(p => p, Situacao));
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(Situacao(permission));
        }

        private static PermissionStatus Situacao(Permission permissao)
        {
            return Aparelho.PermissoesNegadas.Contains(permissao.ToString()) ? PermissionStatus.Denied : PermissionStatus.Granted;
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Location, Storage }

    public enum PermissionStatus { Denied, Granted }
}
