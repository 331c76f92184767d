/*
 * Checks doober effects: an emitter spawns clones of a template doober inside a rect and flies
 * them to a target or lets them fall, and a constant emitter spawns at a fixed rate. A swap doober
 * flies upright to its target, and a scroll prompt shows and bobs only on its own page.
 * RunAndCollect steps frames and records the time each new clone first appears, leaving out the
 * template.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RewardEffectTests : SceneTest
{
	readonly DooberEmitter emitter;
	readonly Doober prefab;

	public RewardEffectTests()
	{
		prefab = new GameObject("Doober").AddComponent<Doober>();
		emitter = new GameObject("Emitter").AddComponent<DooberEmitter>();
		emitter.Doober = prefab.gameObject;
		emitter.Target = new GameObject("Target");
		emitter.Target.transform.position = new Vector3(300, 200, 0);
		PlayerLoop.Step();
	}

	/// <summary>Runs frames, noting each new doober and when it came.</summary>
	Dictionary<Doober, float> RunAndCollect(float seconds)
	{
		var emitted = new Dictionary<Doober, float>();
		for (float time = 0; time < seconds; time += PlayerLoop.FrameTime)
		{
			PlayerLoop.Step();
			foreach (Doober doober in PlayerLoop.Live<Doober>())
				if (doober != prefab && !emitted.ContainsKey(doober))
					emitted[doober] = Time.time;
		}
		return emitted;
	}

	[Fact]
	public void EmittedDoobersFlyToTheTargetAndAreDestroyed()
	{
		emitter.Emit(4, 2, new Rect(0, 0, 50, 40));
		Dictionary<Doober, float> emitted = RunAndCollect(3.5f);

		// Emit(4, 2, ...) yields four doobers; the test expects gaps near half a second, 2 over 4.
		Assert.Equal(4, emitted.Count);
		List<float> times = emitted.Values.OrderBy(t => t).ToList();
		for (int i = 1; i < times.Count; i++)
			Assert.InRange(times[i] - times[i - 1], 0.45f, 0.55f);
		foreach (Doober doober in emitted.Keys)
		{
			// Unity's overloaded == reports a destroyed doober as null.
			Assert.True(doober == null);
			// Each ends within the target at (300, 200) offset by the 50 by 40 rect, so x lies in
			// 300..350 and y in 200..240.
			Assert.InRange(doober.transform.position.x, 300, 350);
			Assert.InRange(doober.transform.position.y, 200, 240);
		}
	}

	[Fact]
	public void FallingDoobersMoveDown()
	{
		emitter.Falling = true;
		emitter.Emit(1, 1, new Rect(0, 0, 0, 0));
		PlayerLoop.Run(0.1f);
		Doober doober = PlayerLoop.Live<Doober>().Single(d => d != prefab);
		float startY = doober.transform.position.y;
		PlayerLoop.Run(0.5f);
		// Falling moves more than 50 units down in half a second, and the doober is gone about 2
		// seconds after emission.
		Assert.True(doober.transform.position.y < startY - 50);
		PlayerLoop.Run(1.5f);
		Assert.True(doober == null);
	}

	[Fact]
	public void AConstantEmitterEmitsAtItsRate()
	{
		emitter.Constant = true;
		emitter.ConstantRate = 0.5f;
		List<float> times = RunAndCollect(2.1f).Values.OrderBy(t => t).ToList();
		// At a 0.5 rate over 2.1 seconds, emissions come at about 0, 0.5, 1, 1.5 and 2 seconds:
		// five.
		Assert.Equal(5, times.Count);
		for (int i = 1; i < times.Count; i++)
			Assert.InRange(times[i] - times[i - 1], 0.5f, 0.52f);
	}

	[Fact]
	public void ASwapDooberFliesUprightToItsTargetAndIsDestroyed()
	{
		SwapAnimationDoober doober = new GameObject("SwapDoober").AddComponent<SwapAnimationDoober>();
		doober.SetTarget(new Vector3(100, -50, 0));
		Assert.Equal(750, doober.transform.position.x);
		PlayerLoop.Run(1.55f);

		Assert.True(doober == null);
		Assert.Equal(100, doober.transform.position.x, 3);
		Assert.Equal(-50, doober.transform.position.y, 3);
		// A rotation quaternion with |w| of 1 is no rotation, so the doober ends upright.
		Assert.Equal(1, System.Math.Abs(doober.transform.localRotation.w), 3);
	}

	[Fact]
	public void AScrollPromptShowsAndBobsOnlyOnItsPage()
	{
		tk2dUIScrollableArea area = new GameObject("Area").AddComponent<tk2dUIScrollableArea>();
		GameObject arrow = new GameObject("Arrow");
		tk2dSprite sprite = arrow.AddComponent<tk2dSprite>();
		ScrollPrompt prompt = arrow.AddComponent<ScrollPrompt>();
		prompt.Area = area;
		prompt.pageNumber = 1;
		PlayerLoop.Step();
		// The prompt stays transparent until its area lands on page 1, and the bob shows as a
		// change in local x.
		Assert.Equal(0, sprite.color.a);

		area.LandOnPage(1);
		Assert.Equal(1, sprite.color.a);
		PlayerLoop.Run(0.5f);
		Assert.NotEqual(0, arrow.transform.localPosition.x);

		area.LandOnPage(0);
		Assert.Equal(0, sprite.color.a);
	}
}
