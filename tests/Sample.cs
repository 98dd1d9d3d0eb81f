using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The program opens its files from the working directory and invoke writes to the events file:
// every test works on a copy of the shipped sample in a new temporary folder.
public static class Sample
{
	public static void Copy()
	{
		string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
		{
			// .bmp files are copied too, because the process constructor loads its tree icons from
			// the working directory.
			if (file.EndsWith(".bmp") || file.EndsWith(".xml") || file.EndsWith(".bpel"))
			{
				File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
			}
		}
		// This is process-wide, hence the assembly attribute that stops tests running in parallel.
		Environment.CurrentDirectory = dir;
	}
}
