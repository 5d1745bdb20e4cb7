// Stand-in for PlayMaker's variable types (NamedVariable, FsmFloat, FsmInt, FsmBool, FsmString, FsmGameObject,
// FsmVector3, FsmColor, FsmMaterial) and FsmVariables (HutongGames.PlayMaker): named values an Fsm (or the global
// store, FsmVariables.GlobalVariables) holds. Find* returns null when missing; Get* adds the variable then.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public abstract class NamedVariable
	{
		public string Name { get; set; } = "";
	}

	public class FsmFloat : NamedVariable
	{
		public FsmFloat() {}
		public FsmFloat(string name) { Name = name; }
		public float Value { get; set; }
		public static implicit operator FsmFloat(float value) => new FsmFloat { Value = value };
	}

	public class FsmInt : NamedVariable
	{
		public FsmInt() {}
		public FsmInt(string name) { Name = name; }
		public int Value { get; set; }
		public static implicit operator FsmInt(int value) => new FsmInt { Value = value };
	}

	public class FsmBool : NamedVariable
	{
		public bool Value { get; set; }
		public static implicit operator FsmBool(bool value) => new FsmBool { Value = value };
	}

	public class FsmString : NamedVariable
	{
		public FsmString() {}
		public FsmString(string name) { Name = name; }
		public string Value { get; set; } = "";
		public static implicit operator FsmString(string value) => new FsmString { Value = value };
	}

	public class FsmGameObject : NamedVariable
	{
		public GameObject Value { get; set; }
		public static implicit operator FsmGameObject(GameObject value) => new FsmGameObject { Value = value };
	}

	public class FsmVector3 : NamedVariable
	{
		public Vector3 Value { get; set; }
		public static implicit operator FsmVector3(Vector3 value) => new FsmVector3 { Value = value };
	}

	public class FsmColor : NamedVariable
	{
		public Color Value { get; set; }
		public static implicit operator FsmColor(Color value) => new FsmColor { Value = value };
	}

	public class FsmMaterial : NamedVariable
	{
		public Material Value { get; set; }
		public static implicit operator FsmMaterial(Material value) => new FsmMaterial { Value = value };
	}

	public class FsmVariables
	{
		static FsmVariables globals;
		FsmFloat[] floats = new FsmFloat[0];
		FsmInt[] ints = new FsmInt[0];
		FsmString[] strings = new FsmString[0];

		/// <summary>
		/// The global store here starts empty on first use and is dropped by StandInReset, while
		/// PlayMaker's GlobalVariables holds the variables of its PlayMakerGlobals asset.
		/// </summary>
		public static FsmVariables GlobalVariables => globals ??= new FsmVariables();
		internal static void StandInReset() => globals = null;

		public FsmFloat[] FloatVariables { get => floats; set => floats = value ?? new FsmFloat[0]; }
		public FsmInt[] IntVariables { get => ints; set => ints = value ?? new FsmInt[0]; }
		public FsmString[] StringVariables { get => strings; set => strings = value ?? new FsmString[0]; }

		public FsmFloat FindFsmFloat(string name) => Find(floats, name);
		public FsmInt FindFsmInt(string name) => Find(ints, name);
		public FsmString FindFsmString(string name) => Find(strings, name);
		public FsmFloat GetFsmFloat(string name) => Get(ref floats, name);
		public FsmInt GetFsmInt(string name) => Get(ref ints, name);
		public FsmString GetFsmString(string name) => Get(ref strings, name);

		static T Find<T>(T[] vars, string name) where T : NamedVariable => Array.Find(vars, v => v != null && v.Name == name);

		static T Get<T>(ref T[] vars, string name) where T : NamedVariable, new()
		{
			var v = Find(vars, name);
			if (v == null)
			{
				v = new T { Name = name };
				Array.Resize(ref vars, vars.Length + 1);
				vars[vars.Length - 1] = v;
			}
			return v;
		}
	}
}
