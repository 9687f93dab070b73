// Stand-in for the Plugin.Permissions package (not served here): only the members the app calls.
// A request is granted unless the environment variable PHONE_DENY names the permission; the
// answer is remembered, as the phone would.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Unknown, Location }

    public enum PermissionStatus { Denied, Disabled, Granted, Restricted, Unknown }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
    }

    public class PermissionsImplementation
    {
        readonly Dictionary<Permission, PermissionStatus> answers = new Dictionary<Permission, PermissionStatus>();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) =>
            Task.FromResult(answers.TryGetValue(permission, out var status) ? status : PermissionStatus.Unknown);

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) =>
            Task.FromResult(answers.TryGetValue(permission, out var status) && status == PermissionStatus.Denied);

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var denied = (Environment.GetEnvironmentVariable("PHONE_DENY") ?? "").Split(',');
            var result = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
                result[permission] = answers[permission] =
                    Array.IndexOf(denied, permission.ToString()) >= 0 ? PermissionStatus.Denied : PermissionStatus.Granted;
            return Task.FromResult(result);
        }

        /// <summary>Forgets the answers, as a fresh install would.</summary>
        public void Reset() => answers.Clear();
    }
}
