// Stand-in for Plugin.Permissions (+ .Abstractions): the Android runtime permissions. There is no
// user to ask here: the answer is the setting COLDCHAIN_PERMISSION_<NAME> (e.g.
// COLDCHAIN_PERMISSION_LOCATION=Denied), one of the PermissionStatus names; granted by default.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
	public enum Permission
	{
		Unknown,
		Location
	}

	public enum PermissionStatus
	{
		Denied,
		Disabled,
		Granted,
		Restricted,
		Unknown
	}

	public interface IPermissions
	{
		Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
		Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
	}
}

namespace Plugin.Permissions
{
	public static class CrossPermissions
	{
		public static IPermissions Current { get; } = new PermissionsImplementation();

		class PermissionsImplementation : IPermissions
		{
			public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
			{
				return Task.FromResult(Answer(permission));
			}

			/// <summary>
			/// Unlike the plugin, this shows no system dialog: each permission gets the same answer
			/// as CheckPermissionStatusAsync, and a permission listed twice just overwrites its
			/// entry.
			/// </summary>
			public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
			{
				var results = new Dictionary<Permission, PermissionStatus>();
				foreach (var permission in permissions)
				{
					results[permission] = Answer(permission);
				}
				return Task.FromResult(results);
			}

			static PermissionStatus Answer(Permission permission)
			{
				var setting = Environment.GetEnvironmentVariable("COLDCHAIN_PERMISSION_" + permission.ToString().ToUpperInvariant());
				PermissionStatus status;
				return Enum.TryParse(setting, true, out status) ? status : PermissionStatus.Granted;
			}
		}
	}
}
