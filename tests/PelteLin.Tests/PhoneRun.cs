using System.Diagnostics;
using System.Text;
using PelteLin.Stubs.Server;

namespace PelteLin.Tests;

/// <summary>The backend stand-in, started in-process once for all tests.</summary>
public sealed class BackendFixture : IDisposable
{
	public Backend Backend { get; } = Backend.Start();
	public void Dispose() => Backend.Stop();
}

[CollectionDefinition("phone")]
public class PhoneCollection : ICollectionFixture<BackendFixture> { }

/// <summary>
/// The phone stand-in as its own process (a fresh app, as from the launcher), driven with typed commands.
/// Send returns what the phone printed for that command.
/// </summary>
public sealed class Phone : IDisposable
{
	readonly System.Diagnostics.Process mProcess;
	public readonly string DataDir;
	public string Start { get; }

	public static string Root
	{
		get
		{
			for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "src", "PelteLin.csproj"))) return d.FullName;
			throw new InvalidOperationException("repository root not found");
		}
	}

	public Phone(Backend backend, string dataDir = null, Dictionary<string, string> settings = null)
	{
		DataDir = dataDir ?? Directory.CreateTempSubdirectory("phone-").FullName;
		var dir = AppContext.BaseDirectory;
		var psi = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
			StandardOutputEncoding = Encoding.UTF8,
		};
		foreach (var a in new[] { "exec", "--runtimeconfig", Path.Combine(dir, "PelteLin.Tests.runtimeconfig.json"), "--depsfile", Path.Combine(dir, "PelteLin.Tests.deps.json"), Path.Combine(dir, "Phone.dll") })
			psi.ArgumentList.Add(a);
		psi.Environment["REMOTESHOP_URL_PREX"] = backend.UrlPrex;
		psi.Environment["REMOTESHOP_BOARD_IP"] = "127.0.0.1";
		psi.Environment["PHONE_DATA"] = DataDir;
		psi.Environment["PELTELIN_ROOT"] = Root;
		foreach (var kv in settings ?? new()) psi.Environment[kv.Key] = kv.Value;
		mProcess = System.Diagnostics.Process.Start(psi)!;
		mProcess.ErrorDataReceived += (s, e) => { };
		mProcess.BeginErrorReadLine();
		Start = Send(null);
	}

	/// <summary>Types one command (none: just the start) and returns the phone's answer to it.</summary>
	public string Send(string command)
	{
		if (command != null) mProcess.StandardInput.WriteLine(command);
		mProcess.StandardInput.WriteLine("wait 0");
		mProcess.StandardInput.Flush();
		var sb = new StringBuilder();
		var read = Task.Run(() =>
		{
			string line;
			while ((line = mProcess.StandardOutput.ReadLine()) != null && line != "> wait 0")
				if (line != "> " + command) sb.AppendLine(line);
		});
		if (!read.Wait(90_000)) throw new TimeoutException("the phone did not answer " + command + ":\n" + sb);
		return sb.ToString();
	}

	/// <summary>The app's saved preferences on this phone.</summary>
	public string Preferences => string.Concat(Directory.GetFiles(DataDir, "prefs_*.json").Select(File.ReadAllText));

	public void Dispose()
	{
		try { mProcess.StandardInput.WriteLine("quit"); mProcess.StandardInput.Close(); if (!mProcess.WaitForExit(10_000)) mProcess.Kill(true); }
		catch (InvalidOperationException) { }
		mProcess.Dispose();
	}
}
