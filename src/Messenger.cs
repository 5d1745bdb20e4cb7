/*
 * Named events with typed listeners (the Callback delegates). eventTable holds one combined
 * delegate per event name while the event has listeners. A broadcast nobody listens to does
 * nothing; listeners on destroyed objects are dropped before a broadcast. A listener or a
 * broadcast whose signature differs from the event's is refused with an error log.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Messenger
{
	/// <summary>
	/// Holds one combined delegate per event name; the exact delegate type fixes the event's
	/// signature.
	/// </summary>
	public static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	private static void Add(string eventType, Delegate listener)
	{
		Delegate d;
		eventTable.TryGetValue(eventType, out d);
		// Delegate types must match exactly, so Callback<int> and Callback<float> on the same name
		// are refused.
		if (d != null && d.GetType() != listener.GetType()) {
			Debug.LogError("Messenger: listener " + listener.GetType().Name + " does not match event \"" + eventType + "\" of " + d.GetType().Name);
			return;
		}
		// Delegate.Combine with a null d returns listener itself; adding the same listener twice
		// makes it run twice per broadcast.
		eventTable[eventType] = Delegate.Combine(d, listener);
	}

	private static void Remove(string eventType, Delegate listener)
	{
		Delegate d;
		// An unknown event or a listener of another delegate type is ignored without a log.
		if (!eventTable.TryGetValue(eventType, out d) || d.GetType() != listener.GetType()) {
			return;
		}
		// Delegate.Remove drops the last occurrence of listener and gives null when none remain,
		// which Store turns into removing the event.
		Store(eventType, Delegate.Remove(d, listener));
	}

	private static void Store(string eventType, Delegate d)
	{
		// Removing the key instead of keeping an empty entry lets the next lookup treat the event
		// as having no listeners.
		if (d == null) {
			eventTable.Remove(eventType);
		} else {
			eventTable[eventType] = d;
		}
	}

	private static T Listeners<T>(string eventType) where T : class
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d)) {
			return null;
		}
		// GetInvocationList returns an array copy, so d can be replaced inside the loop.
		foreach (Delegate h in d.GetInvocationList()) {
			var target = h.Target as UnityEngine.Object;
			// A destroyed Unity object compares equal to null while the reference is still set;
			// static handlers and plain C# targets have a null reference here and are kept.
			if (!ReferenceEquals(target, null) && target == null) {
				d = Delegate.Remove(d, h);
			}
		}
		// Writes the pruned delegate back, removing the event when every listener was on a
		// destroyed object.
		Store(eventType, d);
		// A signature mismatch logs an error and returns null, so the broadcast calls nothing.
		if (d != null && !(d is T)) {
			Debug.LogError("Messenger: broadcast " + typeof(T).Name + " does not match event \"" + eventType + "\" of " + d.GetType().Name);
			return null;
		}
		return d as T;
	}

	/// <summary>
	/// Each overload only fixes the delegate type passed to Add, so the type of handler decides
	/// which event signature it joins.
	/// </summary>
	public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
	public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
	public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }
	public static void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Add(eventType, handler); }
	public static void AddListener<T, U, V, W>(string eventType, Callback<T, U, V, W> handler) { Add(eventType, handler); }

	public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
	public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U, V, W>(string eventType, Callback<T, U, V, W> handler) { Remove(eventType, handler); }

	public static void Broadcast(string eventType)
	{
		// Null when the event has no listeners or a different signature, and then nothing is
		// called.
		var cb = Listeners<Callback>(eventType);
		if (cb != null) cb();
	}

	public static void Broadcast<T>(string eventType, T arg1)
	{
		var cb = Listeners<Callback<T>>(eventType);
		if (cb != null) cb(arg1);
	}

	public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
	{
		var cb = Listeners<Callback<T, U>>(eventType);
		if (cb != null) cb(arg1, arg2);
	}

	public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
	{
		var cb = Listeners<Callback<T, U, V>>(eventType);
		if (cb != null) cb(arg1, arg2, arg3);
	}

	public static void Broadcast<T, U, V, W>(string eventType, T arg1, U arg2, V arg3, W arg4)
	{
		var cb = Listeners<Callback<T, U, V, W>>(eventType);
		if (cb != null) cb(arg1, arg2, arg3, arg4);
	}
}
