/*
 * Create returns an instance of the first subclass that ReflectionUtils.Subclasses reports, built
 * through its parameterless constructor. The constructor delegate is cached in a static field, one
 * per closed type T; when no subclass exists, a delegate returning null is cached, so Create keeps
 * returning null without searching again.
 */
using UnityEngine;
using System;

namespace Beldero.Utils
{
	public abstract class Accumulator<T>
	{
		public abstract void Reset();
		public abstract void Add(T value, float weight);
		public abstract void Add(T value);
		public abstract void Sub(T value);
		public abstract T Get();
		public abstract T Get(float scale);

		public static Accumulator<T> Create()
		{
			if(constructor == null)
			{
				foreach(var type in ReflectionUtils.Subclasses<Accumulator<T>>())
				{
					constructor = type.GetConstructor(Type.EmptyTypes).Invoke;
					break; // foreach
				}

				if(constructor == null)
					constructor = (objs)=>null;
			}

			return constructor(null) as Accumulator<T>;
		}

		static Func<object[], object> constructor;
	}
}
