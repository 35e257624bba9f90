using Microsoft.Win32;
using System;

namespace Benchmarks
{
	internal static class NdpKey
	{
		/// <summary>
		/// The version code of one NDP subkey, packed as major<<24 | minor<<16 | SP<<8 like
		/// GetOsVersionCode. The version is the key's "Version" string; a key without one (v4
		/// keeps it in v4\Full) gives the largest code of its subkeys. 0 when no version is found.
		/// </summary>
		public static int GetVersionCode(RegistryKey key)
		{
			Version version;
			if (Version.TryParse(key.GetValue("Version") as string, out version))
			{
				int servicePack = Convert.ToInt32(key.GetValue("SP", 0));
				return ((byte)version.Major << 24) | ((byte)version.Minor << 16) | ((byte)servicePack << 8);
			}
			int result = 0;
			foreach (string name in key.GetSubKeyNames())
			{
				using (RegistryKey subKey = key.OpenSubKey(name))
				{
					if (null != subKey)
					{
						result = Math.Max(result, NdpKey.GetVersionCode(subKey));
					}
				}
			}
			return result;
		}
	}
}
