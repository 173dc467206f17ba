using System;

/// <summary>
/// Reads player commands from standard input, one a line, and prints what each one did.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Session session = new Session();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string output = session.Execute(line);
			if (output.Length > 0)
				Console.Write(output.EndsWith("\n") ? output : output + "\n");
			if (session.quit)
				break;
		}
		return 0;
	}
}
