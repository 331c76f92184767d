// Replacement for the tween library (Holoville.HOTween): a tween of one target's members, made by HOTween.To.
using System;
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public class Tweener : IHOTweenComponent, ITweenRunner
	{
		public LoopType loopType = LoopType.Restart;

		private readonly object target;
		private readonly float durationOrSpeed;
		private readonly bool speedBased;
		private readonly EaseType easeType;
		private readonly int loops;
		private readonly double delay;
		private readonly Action onComplete;
		private readonly List<TweenProperty> properties = new List<TweenProperty>();
		// Time since the tween began, delay included.
		private double elapsed;
		// Duration of one loop, known once started.
		private double duration;
		private bool started;
		private bool paused;
		private bool finished;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			durationOrSpeed = duration;
			speedBased = parms.speedBased;
			easeType = parms.easeType;
			loops = parms.loops == 0 ? 1 : parms.loops;
			delay = parms.delay;
			onComplete = parms.onComplete;
			foreach (TweenParms.PropSpec spec in parms.props)
				properties.Add(new TweenProperty(target, spec.Name, spec.EndValue, spec.IsRelative));
		}

		public void Kill()
		{
			finished = true;
		}

		/// <summary>
		/// Unlike HOTween, this stub gives tweens no Play, so a paused tween never moves again and
		/// only Kill ends it.
		/// </summary>
		public void Pause()
		{
			paused = true;
		}

		bool ITweenRunner.Finished
		{
			get { return finished; }
		}

		double ITweenRunner.Length
		{
			get { return loops < 0 ? double.PositiveInfinity : delay + (started ? duration : LoopDuration()) * loops; }
		}

		void ITweenRunner.KillTarget(object target)
		{
			if (ReferenceEquals(target, this.target))
				Kill();
		}

		void ITweenRunner.Step(double dt)
		{
			if (finished || paused)
				return;
			if (target is UnityEngine.Object && (UnityEngine.Object)target == null)
			{
				Kill();
				return;
			}
			elapsed += dt;
			if (elapsed < delay)
				return;
			if (!started)
			{
				foreach (TweenProperty property in properties)
					property.Capture(target);
				duration = LoopDuration();
				started = true;
			}
			double t = elapsed - delay;
			if (duration <= 0 || (loops > 0 && t >= duration * loops))
			{
				// A yoyo with an even number of loops ends where it began.
				bool atEnd = !(loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0);
				foreach (TweenProperty property in properties)
					property.ApplyExact(target, atEnd);
				finished = true;
				if (onComplete != null)
					onComplete();
				return;
			}
			double loop = Math.Floor(t / duration);
			double p = t / duration - loop;
			if (loopType == LoopType.Yoyo && loop % 2 == 1)
				p = 1 - p;
			double eased = Ease(easeType, p);
			foreach (TweenProperty property in properties)
				property.Apply(target, eased);
		}

		// Seconds for one loop; speed-based tweens take the longest distance at the given speed.
		private double LoopDuration()
		{
			if (!speedBased)
				return durationOrSpeed;
			if (durationOrSpeed <= 0)
				return 0;
			double distance = 0;
			foreach (TweenProperty property in properties)
				distance = Math.Max(distance, property.Distance(target));
			return distance / durationOrSpeed;
		}

		private static double Ease(EaseType type, double p)
		{
			switch (type)
			{
				case EaseType.Linear:
					return p;
				case EaseType.EaseInQuad:
					return p * p;
				case EaseType.EaseOutCubic:
					return (p - 1) * (p - 1) * (p - 1) + 1;
				case EaseType.EaseOutElastic:
					if (p <= 0 || p >= 1)
						return p <= 0 ? 0 : 1;
					const double period = 0.3;
					return Math.Pow(2, -10 * p) * Math.Sin((p - period / 4) * (2 * Math.PI) / period) + 1;
				case EaseType.EaseInExpo:
					return p <= 0 ? 0 : Math.Pow(2, 10 * (p - 1));
				default:
					return p * (2 - p);
			}
		}
	}
}
