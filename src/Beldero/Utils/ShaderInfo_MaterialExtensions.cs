/*
 * Extension methods on Material that read and write bool and enum shader properties through the
 * ShaderInfo found by the material's shader name. Each call goes the same way: check the shader,
 * look up its ShaderInfo, index it by property ID, and cast the entry to BoolProperty or
 * EnumProperty. The final read or write is handed to that property object. If any step fails,
 * getters return a fixed default and setters do nothing, so no failure is ever reported.
 */
namespace Beldero.Utils {
    using UnityEngine;

    internal static class ShaderInfo_MaterialExtensions {
        // Quick access to boolean material property
        public static bool GetBool(this Material mat, string name) => GetBool(mat, Shader.PropertyToID(name));

        public static void SetBool(this Material mat, string name, bool value) => SetBool(mat, Shader.PropertyToID(name), value);

        // Quick access to boolean material property
        public static bool GetBool(this Material mat, int nameID) {
            // Unity's Object bool conversion is false for a missing or destroyed shader, so that
            // case reads as false, like a property that is really false.
            if (!mat.shader) {
                return false;
            }

            var info = ShaderInfo.Find(mat.shader.name);
            if (info == null) {
                return false;
            }

            // The as cast gives null when the entry is not a BoolProperty, for example an enum
            // property, so a type mismatch returns false instead of throwing.
            var bp = info[nameID] as ShaderInfo.BoolProperty;
            if (bp == null) {
                return false;
            }

            return bp.Get(mat);
        }

        public static void SetBool(this Material mat, int nameID, bool value) {
            if (!mat.shader) {
                return;
            }

            var info = ShaderInfo.Find(mat.shader.name);
            if (info == null) {
                return;
            }

            var bp = info[nameID] as ShaderInfo.BoolProperty;
            if (bp == null) {
                return;
            }

            bp.Set(mat, value);
        }

        public static int GetEnum(this Material mat, string name) => GetEnum(mat, Shader.PropertyToID(name));
        public static void SetEnum(this Material mat, string name, int value) => SetEnum(mat, Shader.PropertyToID(name), value);

        public static int GetEnum(this Material mat, int nameID) {
            if (!mat.shader) {
                // -1 stands for every failure case here, so a missing shader, an unregistered
                // shader and a non-enum property look the same to the caller.
                return -1;
            }

            var info = ShaderInfo.Find(mat.shader.name);
            if (info == null) {
                return -1;
            }

            var ep = info[nameID] as ShaderInfo.EnumProperty;
            if (ep == null) {
                return -1;
            }

            return ep.Get(mat);
        }

        /// <summary>
        /// Like SetBool, a write to a shader with no ShaderInfo entry, or to a property of the
        /// wrong kind, is dropped silently.
        /// </summary>
        public static void SetEnum(this Material mat, int nameID, int value) {
            if (!mat.shader) {
                return;
            }

            var info = ShaderInfo.Find(mat.shader.name);
            if (info == null) {
                return;
            }

            var ep = info[nameID] as ShaderInfo.EnumProperty;
            if (ep == null) {
                return;
            }

            ep.Set(mat, value);
        }

        public static string GetEnumName(this Material mat, string name) => GetEnumName(mat, Shader.PropertyToID(name));
        public static void SetEnumName(this Material mat, string name, string value) => SetEnumName(mat, Shader.PropertyToID(name), value);

        public static string GetEnumName(this Material mat, int nameID) {
            if (!mat.shader) {
                // null marks failure for the name-based getter, matching -1 in GetEnum.
                return null;
            }

            var info = ShaderInfo.Find(mat.shader.name);
            if (info == null) {
                return null;
            }

            var ep = info[nameID] as ShaderInfo.EnumProperty;
            if (ep == null) {
                return null;
            }

            return ep.GetName(mat);
        }

        public static void SetEnumName(this Material mat, int nameID, string value) {
            if (!mat.shader) {
                return;
            }

            var info = ShaderInfo.Find(mat.shader.name);
            if (info == null) {
                return;
            }

            var ep = info[nameID] as ShaderInfo.EnumProperty;
            if (ep == null) {
                return;
            }

            ep.SetName(mat, value);
        }
    }
}
