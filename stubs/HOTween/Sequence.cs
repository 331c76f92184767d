// Replacement for the tween library (Holoville.HOTween): a timeline of tweens and callbacks.
using System;
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public class Sequence : IHOTweenComponent, ITweenRunner
	{
		private class Item
		{
			public double Time;
			public ITweenRunner Runner;
			public Action Callback;
			public bool Fired;
		}

		// Sorted by time; items at the same time keep the order they were added in.
		private readonly List<Item> items = new List<Item>();
		private double end;
		private double time;
		private bool paused;
		private bool finished;

		public void Append(IHOTweenComponent component)
		{
			Insert(end, component);
		}

		public void AppendCallback(Action callback)
		{
			Add(new Item { Time = end, Callback = callback });
		}

		public void AppendInterval(float interval)
		{
			end += interval;
		}

		public void Insert(float time, IHOTweenComponent component)
		{
			Insert((double)time, component);
		}

		public void InsertCallback(float time, Action callback)
		{
			Add(new Item { Time = time, Callback = callback });
			end = Math.Max(end, time);
		}

		public void Play()
		{
			if (finished)
				return;
			paused = false;
			HOTween.AddRunner(this);
		}

		public void Kill()
		{
			finished = true;
			foreach (Item item in items)
				item.Runner?.Kill();
		}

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
			get { return end; }
		}

		void ITweenRunner.KillTarget(object target)
		{
			foreach (Item item in items)
				item.Runner?.KillTarget(target);
		}

		void ITweenRunner.Step(double dt)
		{
			if (finished || paused)
				return;
			double previous = time;
			time += dt;
			foreach (Item item in items.ToArray())
			{
				// A callback may have stopped the sequence.
				if (finished || paused)
					return;
				if (item.Time > time)
					break;
				if (item.Callback != null)
				{
					if (!item.Fired)
					{
						item.Fired = true;
						item.Callback();
					}
				}
				else if (!item.Runner.Finished)
				{
					// A tween whose turn comes in this frame gets only the rest of the frame.
					item.Runner.Step(time - Math.Max(previous, item.Time));
				}
			}
			if (time >= end && items.TrueForAll(i => i.Callback != null ? i.Fired : i.Runner.Finished))
				finished = true;
		}

		private void Insert(double time, IHOTweenComponent component)
		{
			ITweenRunner runner = component as ITweenRunner;
			if (runner == null)
				throw new ArgumentException("HOTween: only tweens and sequences can be put into a sequence");
			// From now on only this sequence runs it.
			HOTween.RemoveRunner(runner);
			Add(new Item { Time = time, Runner = runner });
			end = Math.Max(end, time + runner.Length);
		}

		private void Add(Item item)
		{
			int index = items.Count;
			while (index > 0 && items[index - 1].Time > item.Time)
				index--;
			items.Insert(index, item);
		}
	}
}
