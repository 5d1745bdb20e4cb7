// Stand-in for Unity's firing of AnimationEvents: while a clip plays from time a to b, the events it crosses are
// sent, in playback order, to the function of that name on the GameObject's scripts (like SendMessage).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace StandIn {
	internal static class ClipEvents {
		// Events in [a, b) along the playback direction (b included when the clip ends there), with Loop and
		// PingPong unwrapped time split into cycles of the clip's length.
		internal static void Fire(GameObject go, AnimationClip clip, WrapMode mode, float a, float b, bool toEnd) {
			if (clip == null || go == null || a == b || clip.events.Length == 0) return;
			float len = clip.length;
			var hits = new List<AnimationEvent>();
			if ((mode != WrapMode.Loop && mode != WrapMode.PingPong) || len <= 0) {
				Span(clip, Math.Clamp(a, 0, len), Math.Clamp(b, 0, len), toEnd, hits);
			} else if (b > a) {
				for (int k = (int)Math.Floor(a / len), end = (int)Math.Ceiling(b / len) - 1; k <= end; k++)
					Cycle(clip, mode, k, Math.Max(a, k * len) - k * len, Math.Min(b, (k + 1) * len) - k * len, hits);
			} else {
				for (int k = (int)Math.Ceiling(a / len) - 1, end = (int)Math.Floor(b / len); k >= end; k--)
					Cycle(clip, mode, k, Math.Min(a, (k + 1) * len) - k * len, Math.Max(b, k * len) - k * len, hits);
			}
			foreach (var e in hits) {
				if (go == null) return;
				Send(go, e, clip);
			}
		}

		static void Cycle(AnimationClip clip, WrapMode mode, int k, float from, float to, List<AnimationEvent> hits) {
			float len = clip.length;
			if (mode == WrapMode.PingPong && (k & 1) != 0) Span(clip, len - from, len - to, false, hits);
			else Span(clip, from, to, false, hits);
		}

		static void Span(AnimationClip clip, float from, float to, bool withEnd, List<AnimationEvent> hits) {
			if (from == to) return;
			var sorted = clip.events.OrderBy(e => e.time);
			if (from < to) hits.AddRange(sorted.Where(e => e.time >= from && (e.time < to || withEnd && e.time <= to)));
			else hits.AddRange(sorted.Reverse().Where(e => e.time <= from && (e.time > to || withEnd && e.time >= to)));
		}

		// Unity passes the event itself, or the parameter that matches the receiver's argument type.
		static void Send(GameObject go, AnimationEvent e, AnimationClip clip) {
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			bool received = false;
			foreach (var c in go.GetComponents<MonoBehaviour>()) {
				for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
					var m = Array.Find(t.GetMethods(all), x => x.Name == e.functionName && x.GetParameters().Length <= 1);
					if (m == null) continue;
					var ps = m.GetParameters();
					received = true;
					try {
						m.Invoke(c, ps.Length == 0 ? null : new[] { Argument(ps[0].ParameterType, e) });
					} catch (TargetInvocationException ex) {
						Debug.LogException(ex.InnerException);
					}
					break;
				}
			}
			if (!received) Debug.LogError("'" + go.name + "' AnimationEvent '" + e.functionName + "' on animation '" + clip.name + "' has no receiver! Are you missing a component?");
		}

		static object Argument(Type t, AnimationEvent e) {
			if (t == typeof(AnimationEvent)) return e;
			if (t == typeof(float)) return e.floatParameter;
			if (t == typeof(int)) return e.intParameter;
			if (t.IsEnum) return Enum.ToObject(t, e.intParameter);
			if (t == typeof(string)) return e.stringParameter;
			return null;
		}
	}
}
