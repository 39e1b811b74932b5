using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace SELLEREL
{
    public static class Utils
    {
        /// <summary>
        /// Checks a device permission, asks for it when not yet granted, and answers whether it is granted.
        /// </summary>
        public static async Task<bool> CheckPermissions(Permission permission)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            if (status != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);
                if (!results.TryGetValue(permission, out status))
                    return false;
            }
            return status == PermissionStatus.Granted;
        }
    }
}
