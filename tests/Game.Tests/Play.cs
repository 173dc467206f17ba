using System;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A player session on a fresh PlayerPrefs folder: each test plays the game through the player's commands.
/// </summary>
public abstract class Play : IDisposable
{
	protected readonly string prefsDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	protected Session session;

	protected Play()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", prefsDir);
		session = new Session();
	}

	/// <summary>
	/// Runs the commands and returns all they printed.
	/// </summary>
	protected string Do(params string[] lines)
	{
		StringBuilder all = new StringBuilder();
		foreach (string line in lines)
			all.Append(session.Execute(line));
		return all.ToString();
	}

	/// <summary>
	/// A new run of the player on the same PlayerPrefs, as when the game is started again.
	/// </summary>
	protected void Restart()
	{
		session = new Session();
	}

	public virtual void Dispose()
	{
		if (Directory.Exists(prefsDir))
			Directory.Delete(prefsDir, true);
	}
}
