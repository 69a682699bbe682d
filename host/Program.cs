// The start: dotnet run --project host [-- --data DIR] [--script FILE]; commands one a line from the script or standard input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string script = null, data = "data";
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--script" && i + 1 < args.Length) script = args[++i];
			else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else
			{
				System.Console.Error.WriteLine("usage: Host [--data DIR] [--script FILE]");
				return 2;
			}
		}

		// Command output on standard output; the game's own log goes to standard error.
		TextWriter output = System.Console.Out;
		System.Console.SetOut(System.Console.Error);

		GameHost.Start(data);
		using (TextReader input = script != null ? File.OpenText(script) : System.Console.In)
		{
			string line;
			while (!Application.QuitRequested && (line = input.ReadLine()) != null)
			{
				if (!GameHost.Execute(line, output)) break;
				output.Flush();
			}
		}
		output.Flush();
		return 0;
	}
}
