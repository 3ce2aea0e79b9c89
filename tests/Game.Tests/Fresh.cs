// Test helper: runs a test body in a fresh copy of the game (its own assemblies, so its own static state) and data folder.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Fresh
{
	static readonly string[] own = { "UnityEngine", "Plugins", "Assembly-CSharp", "example", "Game.Tests", "System.Runtime.Serialization.Formatters" };	// the save formatter keeps the types it resolved by name: each copy of the game gets its own

	class Context : AssemblyLoadContext
	{
		public Context() : base(true) { }

		protected override Assembly Load(AssemblyName name)
		{
			// Returning null leaves every other assembly to the default context, shared by all
			// runs.
			return Array.IndexOf(own, name.Name) < 0 ? null : LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
		}
	}

	// Runs body (a static method or a lambda that captures nothing) as a new start of the game in dataDir (a new folder if null);
	// an exception that a script raised and the engine logged fails the test.
	public static string Run(Action body, string dataDir = null)
	{
		dataDir ??= Directory.CreateTempSubdirectory("game").FullName;
		// Set before the game copy loads, so that it reads this folder.
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		Context context = new Context();
		TextWriter error = Console.Error;
		StringWriter logged = new StringWriter();
		Console.SetError(logged);
		using (context.EnterContextualReflection())
		{
			// The same method in this context's copy of the test assembly, so the body sees that
			// copy's static state.
			MethodBase method = context.LoadFromAssemblyPath(typeof(Fresh).Assembly.Location).ManifestModule.ResolveMethod(body.Method.MetadataToken);
			// A lambda capturing nothing is an instance method on the shared instance in the
			// static field <>9. The copy has its own.
			object target = method.IsStatic ? null : method.DeclaringType.GetField("<>9", BindingFlags.Static | BindingFlags.Public).GetValue(null);
			try
			{
				method.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				// Rethrow the test's own exception with its stack, not the reflection wrapper.
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			finally
			{
				// Restore the writer even when the body throws.
				Console.SetError(error);
			}
		}
		context.Unload();
		// An empty log is required, so any logged error fails an otherwise passing body.
		Assert.True(logged.ToString() == "", "the game logged: " + logged);
		return dataDir;
	}
}
