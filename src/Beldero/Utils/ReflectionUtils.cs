/*
 * Wraps System.Reflection lookups: building delegates from methods, listing enum constants from a
 * type's fields, writing generic type names in C# syntax, and searching loaded assemblies for
 * types. GetAssemblies fills two static arrays once, the assembly list and each assembly's types,
 * and FindType, FindTypes and Subclasses all read from that cache, so assemblies loaded after the
 * first call are not searched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;


namespace Beldero.Utils
{
	public static class ReflectionUtils
	{
		public static T CreateDelegate<T>(MethodInfo method) where T : class
		{
			// Binding failure is reported as null rather than an exception, so a method whose
			// signature does not fit T yields null, as does a null method.
			return (method == null) ? null : Delegate.CreateDelegate(typeof(T), method, false) as T;
		}
		public static T GetDelegate<T>(object obj, string name, bool case_sensitive = false, bool public_only = false) where T : class
		{
			Type type = obj.GetType();
			BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
			// Both static and instance methods are searched, so the name can match either kind.
			flags |= BindingFlags.Static;
			if(!public_only) {
				flags |= BindingFlags.NonPublic;
			}
			if(!case_sensitive) {
				flags |= BindingFlags.IgnoreCase;
			}
			T ret = null;
			var method = type.GetMethod(name, flags);
			if(method != null) {
				try {
					// A static method is bound with no target and an instance method is bound to
					// obj; a signature mismatch throws ArgumentException, which is caught so the
					// result stays null.
					if(method.IsStatic) {
						ret = Delegate.CreateDelegate(typeof(T), method) as T;
					} else {
						ret = Delegate.CreateDelegate(typeof(T), obj, method) as T;
					}
				} catch (ArgumentException) {
				}
			}
			return ret;
		}

		public static IEnumerable<KeyValuePair<string, int>> IterEnumFields(Type et)
		{
			// For an enum type, the named constants are static fields of the enum type itself,
			// while the hidden instance field holding the value has the underlying integral type,
			// so the IsEnum test keeps only the constants.
			var fields = et.GetFields();
			for(int i = 0; i < fields.Length; ++i) {
				var field = fields[i];
				if(field.FieldType.IsEnum) {
					yield return new KeyValuePair<string, int>(field.Name, Convert.ToInt32(field.GetRawConstantValue()));
				}
			}
		}

		public static IEnumerable<KeyValuePair<string, T>> IterEnumFields<T>()
		{
			var fields = typeof(T).GetFields();
			for(int i = 0; i < fields.Length; ++i) {
				var field = fields[i];
				if(field.FieldType.IsEnum) {
					// The raw constant is boxed as the underlying integral type, and the runtime
					// lets that unbox straight to an enum T with the same underlying type.
					yield return new KeyValuePair<string, T>(field.Name, (T)field.GetRawConstantValue());
				}
			}
		}

		public static string CSharpName(Type type)
		{
			string name = type.Name;
			// Example: List<int> has Name "List`1", which becomes "List" plus its arguments,
			// giving "List<Int32>"; nesting recurses, so Dictionary<string, List<int>> gives
			// "Dictionary<String, List<Int32>>".
			if(!type.IsGenericType || name.IndexOf('`') < 0) {
				return name;
			}
			StringBuilder sb = new StringBuilder();
			sb.Append(name.Substring(0, name.IndexOf('`')));
			sb.Append("<");
			var args = type.GetGenericArguments();
			for(int i = 0; i < args.Length; ++i) {
				if(i > 0) {
					sb.Append(", ");
				}
				sb.Append(CSharpName(args[i]));
			}
			sb.Append(">");
			return sb.ToString();
		}


		private static System.Reflection.Assembly[] assemblies;
		/// <summary>
		/// Parallel to assemblies: entry i holds the types of assemblies[i].
		/// </summary>
		private static System.Type[][] assembly_types;

    private static Assembly[] GetAssemblies()
    {
			// These don't change while Unity is running, so don't query them each time.
			if(assemblies == null) {
				assemblies = AppDomain.CurrentDomain.GetAssemblies();
				assembly_types = new Type[assemblies.Length][];
				for(int i = 0; i < assemblies.Length; ++i) {
					try {
						assembly_types[i] = assemblies[i].GetTypes();
					} catch(ReflectionTypeLoadException e) {
						// Types that failed to load show up as null entries, so only the ones that
						// loaded are kept.
						assembly_types[i] = Array.FindAll(e.Types, t => t != null);
					}
				}
			}
      return assemblies;
    }

		public static System.Type FindType(string name, bool ignoreCase) {
			return FindType(name, null, ignoreCase);
		}
		public static System.Type FindType(string name, Func<Type, bool> predicate = null, bool ignoreCase = false) {
			GetAssemblies();
			for(int i = 0; i < assemblies.Length; ++i) {
				// The name must be namespace-qualified; the first assembly in the cached order
				// holding a matching type that passes the predicate wins.
				var t = assemblies[i].GetType(name, false, ignoreCase);
				if(t != null) {
					if(predicate == null || predicate(t)) {
						return t;
					}
				}
			}
			return null;
		}

    public static IEnumerable<Type> FindTypes(Func<Type, bool> predicate)
    {
			GetAssemblies();
			for(int i = 0; i < assemblies.Length; ++i) {
				var _types = assembly_types[i];
				for(int j = 0; j < _types.Length; ++j) {
					// Results are yielded lazily, so a caller that stops enumerating early skips
					// the remaining types.
					if(predicate(_types[j])) {
						yield return _types[j];
					}
				}
			}
    }

    public static IEnumerable<Type> Subclasses(Type base_type)
    {
      // IsSubclassOf excludes base_type itself and does not match types that only implement an
      // interface.
      return FindTypes(t => t.IsSubclassOf(base_type));
    }
    public static IEnumerable<Type> Subclasses<T>()
    {
      return FindTypes(t => t.IsSubclassOf(typeof(T)));
    }
	}
}
