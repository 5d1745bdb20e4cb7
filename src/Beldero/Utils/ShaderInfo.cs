/*
 * Reads a shader's property attributes once and builds, for each property name ID, an object that
 * writes that property's float and keeps the matching shader keywords in step. Find looks the
 * shader up by name and reuses a cached result while the same shader object comes back. Parse
 * turns the first recognised attribute of a property into a BoolProperty or an EnumProperty, and
 * the indexer hands it out, or null. Each Set writes the float first and then enables or disables
 * keywords on the material.
 */
namespace Beldero.Utils {
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    // The properties of a shader that its attributes make a switch ([Toggle], [ToggleOff], [MaterialToggle])
    // or a choice ([KeywordEnum], [Enum]), with the keywords they turn on and off.
    internal class ShaderInfo {
        /// <summary>
        /// Keyed by shader name. An entry is rebuilt whenever Shader.Find returns a different
        /// object for that name.
        /// </summary>
        private static readonly Dictionary<string, ShaderInfo> cache = new Dictionary<string, ShaderInfo>();

        private readonly Shader shader;
        private readonly Dictionary<int, Property> properties = new Dictionary<int, Property>();

        public static ShaderInfo Find(string shaderName) {
            var shader = Shader.Find(shaderName);
            // An unknown name returns null and leaves the cache untouched.
            if (!shader) {
                return null;
            }

            ShaderInfo info;
            if (!cache.TryGetValue(shaderName, out info) || info.shader != shader) {
                cache[shaderName] = info = new ShaderInfo(shader);
            }

            return info;
        }

        private ShaderInfo(Shader shader) {
            this.shader = shader;
            for (int i = 0; i < shader.GetPropertyCount(); i++) {
                int nameID = shader.GetPropertyNameId(i);
                // Only the first attribute that Parse recognises is used. A property with none has
                // no entry, and the indexer returns null for it.
                foreach (string attribute in shader.GetPropertyAttributes(i)) {
                    var property = Property.Parse(nameID, shader.GetPropertyName(i), attribute);
                    if (property != null) {
                        properties[nameID] = property;
                        break;
                    }
                }
            }
        }

        public Property this[int nameID] => properties.TryGetValue(nameID, out var p) ? p : null;

        public abstract class Property {
            protected readonly int nameID;

            protected Property(int nameID) {
                this.nameID = nameID;
            }

            // "Toggle(KEYWORD)", "KeywordEnum(A, B)", "Enum(A, 0, B, 1)", "Enum(Type.Name)"; null for other attributes.
            internal static Property Parse(int nameID, string name, string attribute) {
                int open = attribute.IndexOf('(');
                string kind = (open < 0 ? attribute : attribute.Substring(0, open)).Trim();
                // For "KeywordEnum(Low, High)", kind is "KeywordEnum" and args are "Low" and
                // "High". A bare "Toggle" has no parenthesis, so args is empty and arg below is
                // null.
                string[] args = open < 0 ? new string[0] : attribute.Substring(open + 1).TrimEnd(')', ' ').Split(',');
                for (int i = 0; i < args.Length; i++) {
                    args[i] = args[i].Trim();
                }

                string arg = args.Length > 0 ? args[0] : null;
                switch (kind) {
                    case "Toggle":
                    case "MaterialToggle":
                        // With no argument, the keyword comes from the property name: "_Glow"
                        // gives "_GLOW_ON".
                        return new BoolProperty(nameID, arg ?? name.ToUpperInvariant() + "_ON", false);
                    case "ToggleOff":
                        return new BoolProperty(nameID, arg ?? name.ToUpperInvariant() + "_OFF", true);
                    case "KeywordEnum":
                        var keywords = new string[args.Length];
                        for (int i = 0; i < args.Length; i++) {
                            // A property "_Mode" with the entry "Soft Edge" gives the keyword
                            // "_MODE_SOFT_EDGE". The values are the entry indices, because values
                            // is null.
                            keywords[i] = (name + "_" + args[i]).ToUpperInvariant().Replace(' ', '_');
                        }
                        return new EnumProperty(nameID, args, null, keywords);
                    case "Enum":
                        // A single argument is read as an enum type name, and more than one as
                        // name, value pairs. If either fails to build, the null falls through and
                        // the constructor tries the property's next attribute.
                        return args.Length == 1 ? EnumProperty.OfType(nameID, arg) : EnumProperty.OfPairs(nameID, args);
                }

                return null;
            }
        }

        public class BoolProperty : Property {
            private readonly string keyword;
            private readonly bool keywordWhenOff;

            public BoolProperty(int nameID, string keyword, bool keywordWhenOff) : base(nameID) {
                this.keyword = keyword;
                this.keywordWhenOff = keywordWhenOff;
            }

            public bool Get(Material mat) => mat.GetFloat(nameID) != 0f;

            public void Set(Material mat, bool value) {
                mat.SetFloat(nameID, value ? 1f : 0f);
                // The keyword is on when the value differs from keywordWhenOff. Toggle therefore
                // enables its keyword when true, and ToggleOff enables its _OFF keyword when
                // false.
                if (value != keywordWhenOff) {
                    mat.EnableKeyword(keyword);
                } else {
                    mat.DisableKeyword(keyword);
                }
            }
        }

        public class EnumProperty : Property {
            private readonly string[] names;
            private readonly int[] values;
            private readonly string[] keywords;

            // values null: the index of each name; keywords null: none.
            public EnumProperty(int nameID, string[] names, int[] values, string[] keywords) : base(nameID) {
                this.names = names;
                this.values = values;
                this.keywords = keywords;
            }

            internal static EnumProperty OfPairs(int nameID, string[] args) {
                // Integer division drops an unpaired trailing argument: five args give two pairs.
                var names = new string[args.Length / 2];
                var values = new int[names.Length];
                for (int i = 0; i < names.Length; i++) {
                    names[i] = args[i * 2];
                    // A value that is not an integer rejects the whole attribute.
                    if (!int.TryParse(args[i * 2 + 1], out values[i])) {
                        return null;
                    }
                }
                return new EnumProperty(nameID, names, values, null);
            }

            internal static EnumProperty OfType(int nameID, string typeName) {
                // Takes the first loaded assembly that has an enum with this full name; if none
                // has one, the result is null.
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                    var type = assembly.GetType(typeName);
                    if (type != null && type.IsEnum) {
                        var values = new List<int>();
                        foreach (object value in Enum.GetValues(type)) {
                            values.Add(Convert.ToInt32(value));
                        }
                        return new EnumProperty(nameID, Enum.GetNames(type), values.ToArray(), null);
                    }
                }
                return null;
            }

            /// <summary>
            /// Without values, an in-range number is its own index. With values, the index is the
            /// position of the first equal entry. Anything else gives -1.
            /// </summary>
            private int IndexOf(int value) => values == null ? (value >= 0 && value < names.Length ? value : -1) : Array.IndexOf(values, value);

            /// <summary>
            /// Reads the stored float and truncates it to an int.
            /// </summary>
            public int Get(Material mat) => (int)mat.GetFloat(nameID);

            public void Set(Material mat, int value) {
                int index = IndexOf(value);
                // A value outside the known set leaves the material unchanged.
                if (index < 0) {
                    return;
                }

                mat.SetFloat(nameID, value);
                // The chosen entry's keyword is enabled and every other one disabled.
                // Enum-attribute properties have no keywords, so for them only the float changes.
                for (int i = 0; keywords != null && i < keywords.Length; i++) {
                    if (i == index) {
                        mat.EnableKeyword(keywords[i]);
                    } else {
                        mat.DisableKeyword(keywords[i]);
                    }
                }
            }

            public string GetName(Material mat) {
                int index = IndexOf(Get(mat));
                // A stored value that matches no entry gives null.
                return index < 0 ? null : names[index];
            }

            public void SetName(Material mat, string name) {
                // Names must match exactly, case included; an unknown name does nothing.
                int index = Array.IndexOf(names, name);
                if (index >= 0) {
                    Set(mat, values == null ? index : values[index]);
                }
            }
        }
    }
}
