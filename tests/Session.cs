// Runs the example as a user would: a process of its own with a fresh persistent data folder, fed commands on standard input.
using System;
using System.Diagnostics;
using System.IO;

public sealed class Session : IDisposable
{
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public string Output { get; private set; }
	public string Log { get; private set; }
	public readonly System.Collections.Generic.Dictionary<string, string> Env = new System.Collections.Generic.Dictionary<string, string>();

	public Session() { Directory.CreateDirectory(DataPath); }

	// Feeds the commands to a fresh run of the example and keeps what it printed.
	public string Run(params string[] commands)
	{
		var exe = Path.Combine(AppContext.BaseDirectory, "Example.dll");
		var info = new ProcessStartInfo("dotnet", "\"" + exe + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			WorkingDirectory = DataPath, UseShellExecute = false,
		};
		info.Environment["PERSISTENT_DATA_PATH"] = DataPath;
		foreach (var e in Env) info.Environment[e.Key] = e.Value;
		using (var p = Process.Start(info))
		{
			var err = p.StandardError.ReadToEndAsync();
			foreach (var c in commands) p.StandardInput.WriteLine(c);
			p.StandardInput.Close();
			Output = p.StandardOutput.ReadToEnd();
			Log = err.Result;
			p.WaitForExit();
		}
		return Output;
	}

	public string SaveFile { get { return Path.Combine(DataPath, "Save.txt"); } }

	public void Dispose() { try { Directory.Delete(DataPath, true); } catch (IOException) { } }
}
