// Replacement for the tween library (Holoville.HOTween): the fluent settings passed to HOTween.To.
using System;
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal struct PropSpec
		{
			public string Name;
			public object EndValue;
			public bool IsRelative;
		}

		internal readonly List<PropSpec> props = new List<PropSpec>();
		internal bool speedBased;
		internal EaseType easeType = EaseType.EaseOutQuad;
		internal int loops = 1;
		internal float delay;
		internal Action onComplete;

		/// <summary>
		/// Unlike HOTween, where this argument may also be a plugin, this stub treats it only as a
		/// plain end value.
		/// </summary>
		public TweenParms Prop(string name, object endValue)
		{
			return Prop(name, endValue, false);
		}

		public TweenParms Prop(string name, object endValue, bool isRelative)
		{
			props.Add(new PropSpec { Name = name, EndValue = endValue, IsRelative = isRelative });
			return this;
		}

		public TweenParms SpeedBased()
		{
			speedBased = true;
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			this.easeType = easeType;
			return this;
		}

		// -1 (any negative count) loops until killed.
		public TweenParms Loops(int loops)
		{
			this.loops = loops;
			return this;
		}

		public TweenParms Delay(float delay)
		{
			this.delay = delay;
			return this;
		}

		public TweenParms OnComplete(Action callback)
		{
			onComplete = callback;
			return this;
		}
	}
}
