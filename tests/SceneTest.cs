using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty scene with a new user saved in a folder of its own; what the game
/// writes to the log during the test is in Log.
/// </summary>
public abstract class SceneTest : IDisposable
{
	protected readonly StringWriter Log = new StringWriter();
	readonly TextWriter console = Console.Out;
	readonly string folder = Path.Combine(Path.GetTempPath(), "slots-test-" + Guid.NewGuid().ToString("N"));

	protected SceneTest()
	{
		PlayerLoop.Clear();
		Directory.CreateDirectory(folder);
		Application.persistentDataPath = folder;
		Application.platform = RuntimePlatform.Android;
		Application.OpenedURLs.Clear();
		UserManager.Instance.Load();
		Console.SetOut(Log);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Directory.Delete(folder, true);
	}
}
