// Test helper: the start's scenes and commands, driven from a test body that Fresh.Run runs.
using System.IO;

static class Play
{
	static readonly StringWriter output = new StringWriter();
	static readonly Commands commands = new Commands(output);

	// Registers the scenes and loads the first, as the start does.
	public static void Boot()
	{
		Scenes.Register();
		commands.Boot();
	}

	// Runs command lines as the start reads them and returns what they printed.
	public static string Run(params string[] lines)
	{
		output.GetStringBuilder().Clear();
		foreach (string line in lines) commands.Run(line);
		return output.ToString();
	}
}
