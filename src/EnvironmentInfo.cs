/*
 * Provides static queries about the host: pointer width, the runtime version packed into one int,
 * the highest .NET Framework setup version found in the registry, the processor count and the
 * working set.
 */
using Microsoft.Win32;
using System;

namespace Benchmarks
{

	internal class EnvironmentInfo
	{
		/// <summary>
		/// IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one, giving 32 or 64.
		/// </summary>
		public static int GetPointerBits()
		{
			return IntPtr.Size * 8;
		}

		/// <summary>
		/// Packs Build into bits 16 and up, the low byte of Major into bits 8 to 15 and the low
		/// byte of Minor into bits 0 to 7. For example, Major 2, Minor 1 and Build 3 give 0x30201.
		/// </summary>
		public static int GetClrVersionCode()
		{
			int major = Environment.Version.Major;
			return (int)((Environment.Version.Build << 16) | ((byte)major << 8) | (byte)Environment.Version.Minor);
		}

		public static int GetFrameworkVersion()
		{
			int result = 0;
			// Returns 0 if the key is absent. Otherwise returns the largest value
			// NdpKey.GetVersionCode gives for any subkey that opens.
			RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP");
			if (registryKey != null)
			{
				string[] subKeyNames = registryKey.GetSubKeyNames();
				if (subKeyNames != null)
				{
					int index = 0;
					if (0 < subKeyNames.Length)
					{
						do
						{
							RegistryKey subKey = registryKey.OpenSubKey(subKeyNames[index]);
							if (null != subKey)
							{
								int version = NdpKey.GetVersionCode(subKey);
								int highest;
								if (result <= version)
								{
									highest = version;
								}
								else
								{
									highest = result;
								}
								result = highest;
								// Each opened subkey is closed once it has been read; the parent
								// key is closed after the loop.
								subKey.Close();
							}
							index++;
						}
						while (index < subKeyNames.Length);
					}
				}
				registryKey.Close();
			}
			return result;
		}

		public static int GetProcessorCount()
		{
			return Environment.ProcessorCount;
		}

		public static long GetWorkingSet()
		{
			return Environment.WorkingSet;
		}
	}
}
