using System;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads a scene of example/ and plays it through the example's keyboard lines.
/// </summary>
public abstract class Play {
	protected static void Load(string scene) {
		Scenes.Register();
		Host.Load(scene);
	}

	/// <summary>
	/// "N name ..." holds those buttons for N frames.
	/// </summary>
	protected static void Step(string line) {
		Program.Step(line);
	}

	/// <summary>
	/// Runs frames with nothing held until the condition holds.
	/// </summary>
	protected static void Until(Func<bool> condition) {
		for(int frames = 0; !condition(); frames++) {
			Assert.True(frames < 1000, "the condition never held");
			Step("1");
		}
	}
}
