// Stands in for the native benchmark host, which can't be had here. Like the host, it creates a
// BenchmarkRunner, calls its setters, one of its Run… methods, then its getters, and prints them.
//   Example.exe NAME [threads] [-p] [image-file]   NAME is a Run… method's name less "Run"
//   Example.exe info                               the environment figures
using System;
using System.Linq;
using System.Reflection;
using Benchmarks;

namespace Example
{
	internal static class Program
	{
		private static unsafe int Main(string[] args)
		{
			BenchmarkRunner runner = new BenchmarkRunner();
			if (1 == args.Length && "info" == args[0])
			{
				Console.WriteLine("pointer bits: " + EnvironmentInfo.GetPointerBits());
				Console.WriteLine("CLR version code: " + EnvironmentInfo.GetClrVersionCode());
				Console.WriteLine("framework version: " + EnvironmentInfo.GetFrameworkVersion());
				Console.WriteLine("processor count: " + EnvironmentInfo.GetProcessorCount());
				Console.WriteLine("working set: " + EnvironmentInfo.GetWorkingSet());
				Console.WriteLine("runner pointer bits: " + runner.GetPointerBits());
				Console.WriteLine("OS version code: " + runner.GetOsVersionCode());
				return 0;
			}
			MethodInfo[] runs = typeof(BenchmarkRunner).GetMethods()
				.Where(m => m.Name.StartsWith("Run") && "RunBenchmark" != m.Name).ToArray();
			MethodInfo run = runs.FirstOrDefault(m => 0 < args.Length && "Run" + args[0] == m.Name);
			if (null == run)
			{
				Console.WriteLine("usage: Example.exe NAME [threads] [-p] [image-file] | info");
				Console.WriteLine("NAME: " + string.Join(", ", runs.Select(m => m.Name.Substring(3))));
				return 1;
			}
			int threads = Environment.ProcessorCount;
			string imageFile = null;
			foreach (string arg in args.Skip(1))
			{
				int number;
				if ("-p" == arg)
					runner.SetHighPrecision(true);
				else if (int.TryParse(arg, out number))
					threads = number;
				else
					imageFile = arg;
			}
			runner.SetThreadCount(threads);
			runner.SetEnabled(true);
			if (null != imageFile)
			{
				fixed (char* text = imageFile)
				{
					runner.SetSpecialDataText(text);
				}
			}
			Console.WriteLine("result: " + run.Invoke(runner, null));
			Console.WriteLine("rating: " + runner.GetRating());
			Console.WriteLine("special data: " + runner.GetSpecialData());
			Console.WriteLine("special data secondary: " + runner.GetSpecialDataSecondary());
			Console.WriteLine("timer frequency: " + runner.GetTimerFrequency());
			return 0;
		}
	}
}
