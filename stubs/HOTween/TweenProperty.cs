// Replacement for the tween library (Holoville.HOTween): one tweened member (public property or field) of a target.
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	internal class TweenProperty
	{
		private enum Kind { Float, Vector3, Quaternion, Color }

		private readonly PropertyInfo property;
		private readonly FieldInfo field;
		private readonly Kind kind;
		private readonly object value;
		private readonly bool relative;
		private double[] start, end;

		internal TweenProperty(object target, string name, object value, bool relative)
		{
			Type type = target.GetType();
			property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			field = property == null ? type.GetField(name, BindingFlags.Public | BindingFlags.Instance) : null;
			Type memberType = property != null ? property.PropertyType : field?.FieldType;
			if (memberType == null)
				throw new ArgumentException("HOTween: " + type.Name + " has no public property or field '" + name + "'");
			// This stub tweens only float, Vector3, Quaternion and Color members and throws on any
			// other type, whereas HOTween also tweens types such as int, Vector2, Rect and string.
			kind = memberType == typeof(float) ? Kind.Float
				: memberType == typeof(Vector3) ? Kind.Vector3
				: memberType == typeof(Quaternion) ? Kind.Quaternion
				: memberType == typeof(Color) ? Kind.Color
				: throw new ArgumentException("HOTween: cannot tween " + type.Name + "." + name + " of type " + memberType.Name);
			this.value = value;
			this.relative = relative;
		}

		// Reads the start value from the target now and works out the end value.
		internal void Capture(object target)
		{
			ComputeEnds(target, out start, out end);
		}

		// How far it goes, for speed-based durations; before Capture, estimated from the current value.
		internal double Distance(object target)
		{
			double[] s = start, e = end;
			if (s == null)
				ComputeEnds(target, out s, out e);
			double sum = 0, max = 0;
			for (int i = 0; i < s.Length; i++)
			{
				sum += (e[i] - s[i]) * (e[i] - s[i]);
				max = Math.Max(max, Math.Abs(e[i] - s[i]));
			}
			return kind == Kind.Vector3 ? Math.Sqrt(sum) : max;
		}

		// Sets the value at eased position p (0 = start, 1 = end; may overshoot).
		internal void Apply(object target, double p)
		{
			double[] c = new double[start.Length];
			if (kind == Kind.Quaternion)
				Slerp(start, end, p, c);
			else
				for (int i = 0; i < c.Length; i++)
					c[i] = start[i] + (end[i] - start[i]) * p;
			Set(target, FromComponents(c));
		}

		// Sets exactly the start or the end value.
		internal void ApplyExact(object target, bool atEnd)
		{
			Set(target, FromComponents(atEnd ? end : start));
		}

		private void ComputeEnds(object target, out double[] s, out double[] e)
		{
			object current = property != null ? property.GetValue(target) : field.GetValue(target);
			s = ToComponents(current);
			if (kind == Kind.Quaternion && relative)
				e = ToComponents((Quaternion)current * (Quaternion)value);
			else
			{
				e = ToComponents(kind == Kind.Float ? Convert.ToSingle(value) : value);
				for (int i = 0; relative && i < e.Length; i++)
					e[i] += s[i];
			}
		}

		private void Set(object target, object v)
		{
			if (property != null)
				property.SetValue(target, v);
			else
				field.SetValue(target, v);
		}

		private double[] ToComponents(object v)
		{
			switch (kind)
			{
				case Kind.Float:
					return new double[] { (float)v };
				case Kind.Vector3:
					Vector3 p = (Vector3)v;
					return new double[] { p.x, p.y, p.z };
				case Kind.Quaternion:
					Quaternion q = (Quaternion)v;
					return new double[] { q.x, q.y, q.z, q.w };
				default:
					Color c = (Color)v;
					return new double[] { c.r, c.g, c.b, c.a };
			}
		}

		private object FromComponents(double[] c)
		{
			switch (kind)
			{
				case Kind.Float:
					return (float)c[0];
				case Kind.Vector3:
					return new Vector3((float)c[0], (float)c[1], (float)c[2]);
				case Kind.Quaternion:
					return new Quaternion { x = (float)c[0], y = (float)c[1], z = (float)c[2], w = (float)c[3] };
				default:
					return new Color((float)c[0], (float)c[1], (float)c[2], (float)c[3]);
			}
		}

		// Spherical interpolation along the shorter arc, normalised.
		private static void Slerp(double[] a, double[] b, double t, double[] result)
		{
			double dot = a[0] * b[0] + a[1] * b[1] + a[2] * b[2] + a[3] * b[3];
			double sign = dot < 0 ? -1 : 1, wa = 1 - t, wb = t, length = 0;
			dot = Math.Abs(dot);
			if (dot < 0.9995)
			{
				double theta = Math.Acos(Math.Min(dot, 1)), sinTheta = Math.Sin(theta);
				wa = Math.Sin((1 - t) * theta) / sinTheta;
				wb = Math.Sin(t * theta) / sinTheta;
			}
			for (int i = 0; i < 4; i++)
			{
				result[i] = wa * a[i] + wb * sign * b[i];
				length += result[i] * result[i];
			}
			length = Math.Sqrt(length);
			for (int i = 0; length > 1e-12 && i < 4; i++)
				result[i] /= length;
		}
	}
}
