/*
 * Runs a local competition server process once per test class and tests the era-select competition
 * panel against it. CompetitionServerRun finds the directory holding the server project, starts
 * the server on a free loopback port and waits for it to report listening. It then puts the
 * server's address in COMPETITION_SERVER_URL. Dispose clears that variable, resets
 * ServerCommunication.serverUrl and kills the process tree. CompetitionTests receives the shared
 * fixture, sets a total score of 250 before each test, drives the panel through Do, and finally
 * reads the scores the server recorded.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// The competition server stand-in, started as the README says on a free port of this machine, and the
/// player pointed at it.
/// </summary>
public class CompetitionServerRun : IDisposable
{
	/// <summary>
	/// Base address ending in a slash, so paths such as scores can be appended directly.
	/// </summary>
	public readonly string url;
	readonly Process process;

	public CompetitionServerRun()
	{
		// Climbs from the test binaries' folder until it finds the server project, so dotnet run
		// can be given a relative project path from there.
		string root = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(root, "stubs", "CompetitionServer")))
			root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
		url = "http://127.0.0.1:" + FreePort() + "/";
		// The chosen port comes after --, so it reaches the server's own arguments rather than
		// dotnet run.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "run --project stubs/CompetitionServer -- " + new Uri(url).Port);
		start.WorkingDirectory = root;
		start.RedirectStandardOutput = true;
		// Turning off MSBuild node reuse keeps the build from leaving node processes behind that
		// outlive the tests.
		start.Environment["MSBUILDDISABLENODEREUSE"] = "1";
		process = new Process { StartInfo = start };
		ManualResetEventSlim listening = new ManualResetEventSlim();
		// Standard output is read asynchronously, and any line containing "listening" releases the
		// wait below.
		process.OutputDataReceived += (sender, e) => {
			if (e.Data != null && e.Data.Contains("listening"))
				listening.Set();
		};
		process.Start();
		process.BeginOutputReadLine();
		// If the server has not reported within two minutes, the process is killed here, because a
		// constructor that throws leaves no fixture for xUnit to dispose.
		if (!listening.Wait(TimeSpan.FromMinutes(2)))
		{
			Dispose();
			throw new Exception("the competition server stand-in did not start");
		}
		// The variable is set only once the server listens, so every test in the class sees a live
		// address.
		Environment.SetEnvironmentVariable("COMPETITION_SERVER_URL", url);
	}

	public static int FreePort()
	{
		// Binding to port 0 lets the operating system choose an unused port, which is read and
		// released again for the server to take.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("COMPETITION_SERVER_URL", null);
		ServerCommunication.serverUrl = "http://localhost:8085/";
		// Kill(true) ends the whole process tree, because dotnet run starts the server as a child
		// process.
		process.Kill(true);
		process.WaitForExit();
	}
}

public class CompetitionTests : Play, IClassFixture<CompetitionServerRun>
{
	readonly CompetitionServerRun server;

	public CompetitionTests(CompetitionServerRun server)
	{
		// xUnit builds the test class anew for each test, so each test starts with a total score
		// of 250 while sharing the one server.
		this.server = server;
		// The score accumulated in earlier eras.
		ProgressionController.get.SetTotalScore(250);
	}

	string OpenPanel()
	{
		// From the main menu to era select, with the competition panel slid open.
		return Do("click StartNewGameCheckButton", "wait 1", "click ToggleSlidingButton", "wait 1", "look", "buttons");
	}

	string EnterSchool(string id)
	{
		// Types the id into the input field and confirms it, returning what the panel then shows.
		return Do("type inputField " + id, "click ContinueButtonOnScoreSubmissionButton", "wait 1", "look", "buttons");
	}

	[Fact]
	public void PanelSlidesOutWithTimeLeftAndAccumulatedScore()
	{
		string closed = Do("click StartNewGameCheckButton", "wait 1", "look");
		Assert.DoesNotContain(Local.STR["GUI_TimeLeft"], closed);
		string open = Do("click ToggleSlidingButton", "wait 1", "look", "buttons");
		Assert.Contains(Local.STR["GUI_TimeLeft"] + Environment.NewLine + "13 days 23 hours", open);
		Assert.Contains("250", open);
		Assert.Contains("ShowScoreSubmissionPromptButton", open);

		// The block collider under the open panel takes the click, and closes the panel.
		string covered = Do("click 1/EraSelectClickButton", "wait 1", "look");
		Assert.Contains("covered: EraSelectClickButton lies under blockCollider", covered);
		Assert.DoesNotContain(Local.STR["Era_Primitive_Description"], covered);
		Assert.DoesNotContain(Local.STR["GUI_TimeLeft"], covered);
		Assert.DoesNotContain("exception", closed + open + covered);
	}

	[Fact]
	public async Task SubmittingChecksTheSchoolSendsTheScoreAndResetsIt()
	{
		string prompt = OpenPanel() + Do("click ShowScoreSubmissionPromptButton", "look");
		Assert.Contains(Local.STR["SchoolCompetitionEnterSchoolId"], prompt);
		// ABC fails the id format check, ZZZZ has the right format but is unknown to the server,
		// and HILL is known by name.
		Assert.Contains(Local.STR["SchoolCompetitionInvalidSchoolIdFormat"], EnterSchool("ABC"));
		Assert.Contains(Local.STR["SchoolCompetitionSchoolIdNotFound"], EnterSchool("ZZZZ"));
		string known = EnterSchool("HILL");
		Assert.Contains("Submit your score for Hillside School?", known);
		string sent = Do("click ContinueButtonOnScoreSubmissionButton", "wait 1", "look");
		Assert.Contains(Local.STR["SchoolCompetitionSuccessfulSubmit"], sent);
		// A successful submit resets the game's total score to 0.
		Assert.Equal(0, ProgressionController.get.totalScore);

		Restart();
		// The verified school is remembered across a restart until ChangeSchoolButton returns to
		// entering an id.
		string again = OpenPanel() + Do("click ShowScoreSubmissionPromptButton", "wait 1", "look");
		Assert.Contains("Submit your score for Hillside School?", again);
		string change = Do("click ChangeSchoolButton", "look");
		Assert.Contains(Local.STR["SchoolCompetitionEnterSchoolId"], change);
		Assert.DoesNotContain("Hillside", change);
		Assert.DoesNotContain("exception", prompt + known + sent + again + change);
		// The server's scores list must hold the 250 that was submitted for HILL.
		using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
			Assert.Contains("{\"schoolCode\":\"HILL\",\"score\":250}", await client.GetStringAsync(server.url + "scores"));
	}

	[Fact]
	public void HighscoreButtonOpensTheAddressTheServerGave()
	{
		// The highscore button appears only once a school id has been verified, and it opens the
		// address the server returned for that school.
		string before = OpenPanel();
		Assert.DoesNotContain("ShowHighscoreButton", before);
		Do("click ShowScoreSubmissionPromptButton");
		string verified = EnterSchool("HILL");
		Assert.Contains("ShowHighscoreButton", verified);
		string opened = Do("click CloseScoreSubmitPromptButton", "click ShowHighscoreButton");
		Assert.Contains("OpenURL: https://highscores.example.org/school/HILL", opened);
		Assert.DoesNotContain("exception", before + verified + opened);
	}

	[Fact]
	public void WithoutServerEraSelectWorksAndTheCompetitionIsNotActive()
	{
		// Points the game at a free port where no server was started and restarts so that address
		// is used. The fixture's address is then put back for the tests that follow.
		Environment.SetEnvironmentVariable("COMPETITION_SERVER_URL", "http://127.0.0.1:" + CompetitionServerRun.FreePort() + "/");
		Restart();
		Environment.SetEnvironmentVariable("COMPETITION_SERVER_URL", server.url);
		string panel = OpenPanel();
		Assert.Contains("250", panel);
		Assert.DoesNotContain(Local.STR["GUI_TimeLeft"], panel);
		Assert.DoesNotContain(Local.STR["GUI_DaysLeft"], panel);
		Assert.DoesNotContain("ShowScoreSubmissionPromptButton", panel);
		// The open panel's block collider is clicked first to close the panel; era 1's popup then
		// opens.
		string era = Do("click blockCollider", "wait 1", "click 1/EraSelectClickButton", "look");
		Assert.Contains(Local.STR["Era_Primitive_Description"], era);
		Assert.DoesNotContain("exception", panel + era);
	}
}
