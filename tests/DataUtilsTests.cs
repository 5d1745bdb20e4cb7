/*
 * Exercises the data helpers without the engine: slicing and resizing collections, sorted
 * searches, reflection lookups, and accumulators whose weighted sums are scaled on Get.
 */
using System;
using System.Collections.Generic;
using Beldero.Utils;
using UnityEngine;
using Xunit;

// J27: data utilities.
public class DataUtilsTests
{
	[Fact]
	public void CollectionsSliceGetResizeAndSearch()
	{
		int[] five = { 0, 1, 2, 3, 4 };
		// Negative bounds count from the end: -2 keeps {3, 4} and (1, -1) drops the last; a start
		// past the end gives nothing, and bounds that are too wide clamp to the whole array.
		Assert.Equal(new[] { 3, 4 }, five.Slice(-2));
		Assert.Equal(new[] { 1, 2, 3 }, five.Slice(1, -1));
		Assert.Empty(five.Slice(4, 2));
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, five.Slice(-9, 99));

		// The fallback comes back for a missing index, a missing key or a null dictionary.
		Assert.Equal(7, ((IList<int>)five).Get(9, 7));
		Assert.Equal("d", CollectionsUtils.SafeGet<string, string>(null, "k", "d"));
		Assert.Equal(2, CollectionsUtils.SafeGet(new Dictionary<string, int> { { "k", 2 } }, "k", 5));

		int[] arr = { 1, 2 };
		// Resize returns the change in length: 2 to 5 adds three 9s, a null list grows to 2, and
		// shrinking it to 1 returns -1.
		Assert.Equal(3, CollectionsUtils.Resize(ref arr, 5, 9));
		Assert.Equal(new[] { 1, 2, 9, 9, 9 }, arr);
		List<int> list = null;
		Assert.Equal(2, CollectionsUtils.Resize(ref list, 2, 4));
		Assert.Equal(-1, CollectionsUtils.Resize(ref list, 1));
		Assert.Equal(new List<int> { 4 }, list);

		Assert.Equal(1, CollectionsUtils.IndexOfLocalMinimum(new float[] { 5, 3, 4, 6 }, v => v, 2));
		IList<int> sorted = new[] { 1, 3, 5 };
		Func<int, int, int> cmp = (k, v) => k.CompareTo(v);
		Assert.Equal(2, sorted.BinarySearch(5, cmp));
		// A missing key gives -1 here, while InsertionSearch gives where the key would go: 4
		// before 5 at 2, 6 at the end at 3, and 0 in an empty array.
		Assert.Equal(-1, sorted.BinarySearch(4, cmp));
		Assert.Equal(2, sorted.InsertionSearch(4, cmp));
		Assert.Equal(3, sorted.InsertionSearch(6, cmp));
		Assert.Equal(0, new int[0].InsertionSearch(6, cmp));
	}

	class Target
	{
		int Twice(int v) { return v * 2; }
		public static int Negate(int v) { return -v; }
	}

	enum Small : byte { A, B }

	[Fact]
	public void ReflectionLookups()
	{
		var target = new Target();
		// By default the name matches in any case and finds the private Twice; a third true makes
		// case count, so negate is missed, and a fourth true misses even Twice.
		Assert.Equal(6, ReflectionUtils.GetDelegate<Func<int, int>>(target, "twice")(3));
		Assert.Null(ReflectionUtils.GetDelegate<Func<int, int>>(target, "Twice", true, true));
		Assert.Equal(-3, ReflectionUtils.GetDelegate<Func<int, int>>(target, "Negate", true)(3));
		Assert.Null(ReflectionUtils.GetDelegate<Func<int, int>>(target, "negate", true));

		Assert.Contains(new KeyValuePair<string, int>("Lowercase", 1), ReflectionUtils.IterEnumFields(typeof(Register)));
		Assert.Contains(new KeyValuePair<string, int>("B", 1), ReflectionUtils.IterEnumFields(typeof(Small)));
		Assert.Equal("Dictionary<String, List<Int32>>", ReflectionUtils.CSharpName(typeof(Dictionary<string, List<int>>)));
		Assert.Equal("Enumerator", ReflectionUtils.CSharpName(typeof(List<int>.Enumerator)));
		Assert.Equal(typeof(Vector3), ReflectionUtils.FindType("unityengine.vector3", true));
		Assert.Contains(typeof(FloatAccumulator), ReflectionUtils.Subclasses<Accumulator<float>>());
	}

	[Fact]
	public void AccumulatorsGiveWeightedResults()
	{
		var f = Accumulator<float>.Create();
		Assert.IsType<FloatAccumulator>(f);
		f.Reset();
		f.Add(2f, 0.25f);
		f.Add(6f, 0.75f);
		// 2 × 0.25 + 6 × 0.75 = 5.
		Assert.Equal(5f, f.Get(), 4);

		var i = Accumulator<int>.Create();
		i.Reset();
		i.Add(3);
		i.Add(4);
		i.Sub(2);
		// (3 + 4 − 2) × 0.5 = 2.5, which comes out 3.
		Assert.Equal(3, i.Get(0.5f));
		// Negative averages round to the nearest value too.
		i.Reset();
		i.Add(-1);
		i.Add(-3);
		Assert.Equal(-2, i.Get(0.5f));
		i.Reset();
		i.Sub(1);
		Assert.Equal(-1, i.Get());
		var s = Accumulator<short>.Create();
		s.Add(-7, 0.25f);
		// −7 × 0.25 = −1.75, which rounds to −2.
		Assert.Equal((short)-2, s.Get());
		var l = Accumulator<long>.Create();
		l.Sub(2);
		Assert.Equal(-2L, l.Get());
		var sb = Accumulator<sbyte>.Create();
		sb.Sub(1);
		Assert.Equal((sbyte)-1, sb.Get());

		var b = Accumulator<bool>.Create();
		b.Reset();
		b.Add(true, 1f);
		b.Add(false, 2f);
		Assert.False(b.Get(1f / 3f));

		var c = Accumulator<Color32>.Create();
		c.Reset();
		c.Add(new Color32(200, 0, 255, 255), 0.5f);
		c.Add(new Color32(100, 255, 255, 255), 0.5f);
		// Each channel averages: 150, then 127.5 rounded to 128, then 255.
		Assert.Equal(new Color32(150, 128, 255, 255), c.Get());

		var v = Accumulator<Vector3>.Create();
		v.Reset();
		v.Add(new Vector3(1, 2, 3), 2f);
		v.Add(new Vector3(3, 0, 1), 2f);
		// (2, 4, 6) + (6, 0, 2) = (8, 4, 8), and times 0.25 that is (2, 1, 2).
		Assert.Equal(new Vector3(2, 1, 2), v.Get(0.25f));
	}
}
