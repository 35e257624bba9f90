/*
 * Checks that GetFrameworkVersion returns the largest NDP version in the registry, packed as
 * major, minor and service pack bytes. It also checks that GetOsVersionCode's top two bytes are
 * the OS major and minor.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Benchmarks.Tests
{
	public class EnvironmentTests
	{
		[Fact]
		public void GetFrameworkVersionPacksTheLargestNdpVersion()
		{
			// Mono keeps Registry.LocalMachine in this folder: a fresh one unless .ci/run gave one.
			if (null == Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"))
				Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName);
			const string ndp = @"SOFTWARE\Microsoft\NET Framework Setup\NDP";
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ndp + @"\v2.0.50727"))
			{
				key.SetValue("Version", "2.0.50727.4927");
				key.SetValue("SP", 2);
			}
			// Version 2.0 with SP 2 packs to 0x02000200.
			Assert.Equal(0x02000200, EnvironmentInfo.GetFrameworkVersion());
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ndp + @"\v4\Full"))
			{
				key.SetValue("Version", "4.8.04084");
			}
			// The v4 key has no Version of its own, so its Full subkey's 4.8, with no SP, wins
			// over 2.0.
			Assert.Equal(0x04080000, EnvironmentInfo.GetFrameworkVersion());
			Registry.LocalMachine.DeleteSubKeyTree(ndp);
			Assert.Equal(0, EnvironmentInfo.GetFrameworkVersion());
		}

		[Fact]
		public void GetOsVersionCodePacksMajorThenMinor()
		{
			Version os = Environment.OSVersion.Version;
			// The mask drops the service pack byte, which this check leaves open.
			Assert.Equal((byte)os.Major << 24 | (byte)os.Minor << 16, new BenchmarkRunner().GetOsVersionCode() & ~0xFF00);
		}
	}
}
