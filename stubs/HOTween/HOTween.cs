// Replacement for the tween library (Holoville.HOTween): entry point, frame driver, enums and the component interface.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType { Linear, EaseInQuad, EaseOutQuad, EaseOutCubic, EaseOutElastic, EaseInExpo }

	public enum LoopType { Restart, Yoyo }

	public interface IHOTweenComponent
	{
		void Kill();
		void Pause();
	}

	// What the frame driver and sequences need from tweens and sequences.
	internal interface ITweenRunner : IHOTweenComponent
	{
		void Step(double dt);
		bool Finished { get; }	// killed or done
		double Length { get; }	// delay + duration × loops; infinite for endless loops
		void KillTarget(object target);
	}

	public static class HOTween
	{
		// Tweens and sequences run independently (not by a sequence), in start order.
		private static readonly List<ITweenRunner> running = new List<ITweenRunner>();

		static HOTween()
		{
			PlayerLoop.Tick += Update;
		}

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			if (target == null)
				throw new ArgumentNullException(nameof(target));
			Tweener tweener = new Tweener(target, duration, parms ?? new TweenParms());
			running.Add(tweener);
			return tweener;
		}

		public static void Kill(object target)
		{
			if (target == null)
				return;
			foreach (ITweenRunner runner in running.ToArray())
				runner.KillTarget(target);
		}

		internal static void AddRunner(ITweenRunner runner)
		{
			if (!running.Contains(runner))
				running.Add(runner);
		}

		internal static void RemoveRunner(ITweenRunner runner)
		{
			running.Remove(runner);
		}

		private static void Update()
		{
			double dt = Time.deltaTime;
			// Callbacks start and kill tweens while this runs: new ones wait for the next frame,
			// ones taken over by a sequence meanwhile are left to it.
			foreach (ITweenRunner runner in running.ToArray())
			{
				if (!runner.Finished && running.Contains(runner))
					runner.Step(dt);
			}
			running.RemoveAll(r => r.Finished);
		}
	}
}
