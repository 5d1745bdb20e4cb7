// Stand-in for the app store's billing service behind IAPProxyController (namespace StandIn.Billing): it takes the
// product ids, answers each call on the next frame (from a hidden DontDestroyOnLoad object) and logs each request.
// Every purchase answers unpaid ("cancelled"), every restore nothing bought. Only the test assembly can set Paid
// (InternalsVisibleTo below): then purchases of known products succeed and restore returns them.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Game.Tests")]

namespace StandIn.Billing
{
	public static class Store
	{
		static readonly List<(int frame, Action answer)> pending = new List<(int, Action)>();
		static readonly List<string> products = new List<string>(), bought = new List<string>();
		static StoreAnswers answers;

		internal static bool Paid { get; set; }
		public static bool IsInitialized { get; private set; }

		public static void Initialize(IEnumerable<string> productIds, Action<bool> done)
		{
			var ids = new List<string>(productIds ?? new string[0]);
			Debug.Log("Billing initialize " + string.Join(", ", ids));
			Later(() =>
			{
				products.Clear();
				products.AddRange(ids);
				IsInitialized = true;
				done?.Invoke(true);
			});
		}

		public static void Purchase(string productId, Action<string, bool, string> done)
		{
			string error = !IsInitialized ? "not initialized" : !products.Contains(productId) ? "unknown product" : Paid ? null : "cancelled";
			Debug.Log("Billing purchase " + productId + " -> " + (error == null ? "paid" : "unpaid"));
			if (error == null && !bought.Contains(productId))
				bought.Add(productId);
			Later(() => done?.Invoke(productId, error == null, error));
		}

		public static void Restore(Action<IEnumerable<string>> done)
		{
			var list = bought.ToArray();
			Debug.Log("Billing restore -> " + list.Length + " bought");
			Later(() => done?.Invoke(list));
		}

		static void Later(Action answer)
		{
			if (!answers)
			{
				var go = new GameObject("Billing");
				UnityEngine.Object.DontDestroyOnLoad(go);
				answers = go.AddComponent<StoreAnswers>();
			}
			pending.Add((Time.frameCount, answer));
		}

		internal static void Answer()
		{
			var due = pending.FindAll(p => p.frame < Time.frameCount);
			pending.RemoveAll(p => p.frame < Time.frameCount);
			foreach (var p in due)
				p.answer();
		}

		internal static void StandInReset()
		{
			pending.Clear();
			products.Clear();
			bought.Clear();
			IsInitialized = Paid = false;
			answers = null;
		}
	}

	class StoreAnswers : MonoBehaviour
	{
		internal override void StandInTick() => Store.Answer();
	}
}
