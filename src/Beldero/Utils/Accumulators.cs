/*
 * Keeps a running sum of one value type and turns it back into that type on request, with one
 * class for each type. Values can be added with or without a weight, or taken off again.
 * Get(scale) multiplies the sum before converting it, so passing one over the total weight gives a
 * weighted average. Integral types keep the sum in float or double and round to nearest on Get.
 * The 8- and 16-bit types, and each Color32 channel, are also clamped to their range.
 * Floating-point, colour and vector types return the sum unrounded. A new instance starts at zero,
 * and reusing one takes Reset.
 */
using UnityEngine;


namespace Beldero.Utils
{
    /// <summary>
    /// Only true values count, each adding its weight; false changes nothing, in Add and in Sub
    /// alike. Get is true once that weight reaches one half, so Get(1 / total weight) acts as a
    /// weighted majority vote. For example, true, false and true at weight 1 give acc 2, and
    /// Get(1/3f) gives 0.67, which is true. An exact tie of 0.5 also counts as true.
    /// </summary>
    public class BoolAccumulator : Accumulator<bool>
    {
        private float acc = 0;

        public override void Reset ()
        {
            acc = 0;
        }

        public override void Add (bool value, float weight)
        {
            if (value)
                acc += weight;
        }

        public override void Add (bool value)
        {
            if (value)
                acc += 1;
        }

        public override void Sub (bool value)
        {
            if (value)
                acc -= 1;
        }

        public override bool Get ()
        {
            // Without a scale, a single true value added with weight 1 already makes the result
            // true.
            return acc >= 0.5f;
        }

        public override bool Get (float scale)
        {
            return acc * scale >= 0.5f;
        }
    }

    /// <summary>
    /// The sum is kept in a float, so totals above 255 or below 0 don't wrap along the way; only
    /// Get brings the result back into range.
    /// </summary>
    public class ByteAccumulator : Accumulator<byte>
    {
        private float acc = 0;

        public override void Reset ()
        {
            acc = 0;
        }

        public override void Add (byte value, float weight)
        {
            acc += value * weight;
        }

        public override void Add (byte value)
        {
            acc += value;
        }

        public override void Sub (byte value)
        {
            acc -= value;
        }

        public override byte Get ()
        {
            // Adding 0.5 and letting the cast truncate rounds to nearest after the clamp. For
            // example, 200 + 100 gives 300.5, which clamps to 255. Get(0.5f) on the same sum gives
            // 150.5, which becomes 150.
            return (byte)Mathf.Clamp (acc + 0.5f, byte.MinValue, byte.MaxValue);
        }

        public override byte Get (float scale)
        {
            return (byte)Mathf.Clamp (acc * scale + 0.5f, byte.MinValue, byte.MaxValue);
        }
    }

    public class SByteAccumulator : Accumulator<sbyte>
    {
        private float acc = 0;

        public override void Reset ()
        {
            acc = 0;
        }

        public override void Add (sbyte value, float weight)
        {
            acc += value * weight;
        }

        public override void Add (sbyte value)
        {
            acc += value;
        }

        public override void Sub (sbyte value)
        {
            acc -= value;
        }

        public override sbyte Get ()
        {
            // Floor, rather than the cast alone, makes negative sums round to nearest as well. For
            // example, -2.7 + 0.5 is -2.2, which floors to -3, where truncation would give -2. The
            // clamp then keeps the result within -128..127.
            return (sbyte)Mathf.Clamp (Mathf.Floor (acc + 0.5f), sbyte.MinValue, sbyte.MaxValue);
        }

        public override sbyte Get (float scale)
        {
            return (sbyte)Mathf.Clamp (Mathf.Floor (acc * scale + 0.5f), sbyte.MinValue, sbyte.MaxValue);
        }
    }

    /// <summary>
    /// Works like ByteAccumulator, but clamps to 0..65535.
    /// </summary>
    public class UShortAccumulator : Accumulator<ushort>
    {
        private float acc = 0;

        public override void Reset ()
        {
            acc = 0;
        }

        public override void Add (ushort value, float weight)
        {
            acc += value * weight;
        }

        public override void Add (ushort value)
        {
            acc += value;
        }

        public override void Sub (ushort value)
        {
            acc -= value;
        }

        public override ushort Get ()
        {
            return (ushort)Mathf.Clamp (acc + 0.5f, ushort.MinValue, ushort.MaxValue);
        }

        public override ushort Get (float scale)
        {
            return (ushort)Mathf.Clamp (acc * scale + 0.5f, ushort.MinValue, ushort.MaxValue);
        }
    }

    /// <summary>
    /// Rounds like SByteAccumulator, clamped to -32768..32767.
    /// </summary>
    public class ShortAccumulator : Accumulator<short>
    {
        private float acc = 0;

        public override void Reset ()
        {
            acc = 0;
        }

        public override void Add (short value, float weight)
        {
            acc += value * weight;
        }

        public override void Add (short value)
        {
            acc += value;
        }

        public override void Sub (short value)
        {
            acc -= value;
        }

        public override short Get ()
        {
            return (short)Mathf.Clamp (Mathf.Floor (acc + 0.5f), short.MinValue, short.MaxValue);
        }

        public override short Get (float scale)
        {
            return (short)Mathf.Clamp (Mathf.Floor (acc * scale + 0.5f), short.MinValue, short.MaxValue);
        }
    }

    /// <summary>
    /// The sum is kept in a double. Get rounds a non-negative sum to nearest by truncating acc +
    /// 0.5: 7.5 gives 8 and 7.4 gives 7.
    /// </summary>
    public class UIntAccumulator : Accumulator<uint>
    {
        private double acc = 0;

        public override void Reset ()
        {
            acc = 0;
        }

        public override void Add (uint value, float weight)
        {
            acc += value * weight;
        }

        public override void Add (uint value)
        {
            acc += value;
        }

        public override void Sub (uint value)
        {
            acc -= value;
        }

        public override uint Get ()
        {
            return (uint)(acc + 0.5f);
        }

        public override uint Get (float scale)
        {
            return (uint)(acc * scale + 0.5f);
        }
    }

    /// <summary>
    /// A double sum with System.Math.Floor rounds halves upward, as SByteAccumulator does: -2.5
    /// gives -2 and 2.5 gives 3.
    /// </summary>
    public class IntAccumulator : Accumulator<int>
    {
        private double acc = 0;

        public override void Reset ()
        {
            acc = 0;
        }

        public override void Add (int value, float weight)
        {
            acc += value * weight;
        }

        public override void Add (int value)
        {
            acc += value;
        }

        public override void Sub (int value)
        {
            acc -= value;
        }

        public override int Get ()
        {
            return (int)System.Math.Floor (acc + 0.5f);
        }

        public override int Get (float scale)
        {
            return (int)System.Math.Floor (acc * scale + 0.5f);
        }
    }

    /// <summary>
    /// Rounds the same way as UIntAccumulator, on a double sum.
    /// </summary>
    public class ULongAccumulator : Accumulator<ulong>
    {
        private double acc = 0;

        public override void Reset ()
        {
            acc = 0;
        }

        public override void Add (ulong value, float weight)
        {
            acc += value * weight;
        }

        public override void Add (ulong value)
        {
            acc += value;
        }

        public override void Sub (ulong value)
        {
            acc -= value;
        }

        public override ulong Get ()
        {
            return (ulong)(acc + 0.5f);
        }

        public override ulong Get (float scale)
        {
            return (ulong)(acc * scale + 0.5f);
        }
    }

    /// <summary>
    /// Rounds the same way as IntAccumulator.
    /// </summary>
    public class LongAccumulator : Accumulator<long>
    {
        private double acc = 0;

        public override void Reset ()
        {
            acc = 0;
        }

        public override void Add (long value, float weight)
        {
            acc += value * weight;
        }

        public override void Add (long value)
        {
            acc += value;
        }

        public override void Sub (long value)
        {
            acc -= value;
        }

        public override long Get ()
        {
            return (long)System.Math.Floor (acc + 0.5f);
        }

        public override long Get (float scale)
        {
            return (long)System.Math.Floor (acc * scale + 0.5f);
        }
    }

    /// <summary>
    /// Returns the raw sum with no rounding; Get(scale) only multiplies it.
    /// </summary>
    public class FloatAccumulator : Accumulator<float>
    {
        private float acc = 0;

        public override void Reset ()
        {
            acc = 0;
        }

        public override void Add (float value, float weight)
        {
            acc += value * weight;
        }

        public override void Add (float value)
        {
            acc += value;
        }

        public override void Sub (float value)
        {
            acc -= value;
        }

        public override float Get ()
        {
            return acc;
        }

        public override float Get (float scale)
        {
            return acc * scale;
        }
    }

    /// <summary>
    /// Works like FloatAccumulator but sums in double; the weights still arrive as float.
    /// </summary>
    public class DoubleAccumulator : Accumulator<double>
    {
        private double acc = 0;

        public override void Reset ()
        {
            acc = 0;
        }

        public override void Add (double value, float weight)
        {
            acc += value * weight;
        }

        public override void Add (double value)
        {
            acc += value;
        }

        public override void Sub (double value)
        {
            acc -= value;
        }

        public override double Get ()
        {
            return acc;
        }

        public override double Get (float scale)
        {
            return acc * scale;
        }
    }

    /// <summary>
    /// Sums each channel separately with no clamping, so totals can go past 1. Get(scale) scales
    /// all four channels, alpha included.
    /// </summary>
    public class ColorAccumulator : Accumulator<Color>
    {
        private Color c;

        public override void Reset ()
        {
            this.c = new Color ();
        }

        public override void Add (Color value, float weight)
        {
            c.r += value.r * weight;
            c.g += value.g * weight;
            c.b += value.b * weight;
            c.a += value.a * weight;
        }

        public override void Add (Color value)
        {
            c.r += value.r;
            c.g += value.g;
            c.b += value.b;
            c.a += value.a;
        }

        public override void Sub (Color value)
        {
            c.r -= value.r;
            c.g -= value.g;
            c.b -= value.b;
            c.a -= value.a;
        }

        public override Color Get ()
        {
            return c;
        }

        public override Color Get (float scale)
        {
            Color result = c;
            result.r *= scale;
            result.g *= scale;
            result.b *= scale;
            result.a *= scale;
            return result;
        }
   
    }

    /// <summary>
    /// Byte channels are collected in a float Color, so its fields hold values on the 0..255 scale
    /// rather than 0..1, and they can pass 255 without wrapping.
    /// </summary>
    public class Color32Accumulator : Accumulator<Color32>
    {
        private Color c;

        public override void Reset ()
        {
            this.c = new Color ();
        }

        public override void Add (Color32 value, float weight)
        {
            c.r += value.r * weight;
            c.g += value.g * weight;
            c.b += value.b * weight;
            c.a += value.a * weight;
        }

        public override void Add (Color32 value)
        {
            c.r += value.r;
            c.g += value.g;
            c.b += value.b;
            c.a += value.a;
        }

        public override void Sub (Color32 value)
        {
            c.r -= value.r;
            c.g -= value.g;
            c.b -= value.b;
            c.a -= value.a;
        }

        public override Color32 Get ()
        {
            // Each channel is rounded and clamped on its own, as in ByteAccumulator. For example,
            // a red of 200 added twice gives 400.5 after the offset, which is stored as 255.
            return new Color32 () {
                r = (byte)Mathf.Clamp (c.r + 0.5f, byte.MinValue, byte.MaxValue),
                g = (byte)Mathf.Clamp (c.g + 0.5f, byte.MinValue, byte.MaxValue),
                b = (byte)Mathf.Clamp (c.b + 0.5f, byte.MinValue, byte.MaxValue),
                a = (byte)Mathf.Clamp (c.a + 0.5f, byte.MinValue, byte.MaxValue)
            };
        }

        public override Color32 Get (float scale)
        {
            return new Color32 () {
                r = (byte)Mathf.Clamp (c.r * scale + 0.5f, byte.MinValue, byte.MaxValue),
                g = (byte)Mathf.Clamp (c.g * scale + 0.5f, byte.MinValue, byte.MaxValue),
                b = (byte)Mathf.Clamp (c.b * scale + 0.5f, byte.MinValue, byte.MaxValue),
                a = (byte)Mathf.Clamp (c.a * scale + 0.5f, byte.MinValue, byte.MaxValue)
            };
        }
    }

    /// <summary>
    /// A componentwise sum in which Get(scale) scales w too. Points with w 1, averaged with Get(1 /
    /// total weight), therefore come back with w 1.
    /// </summary>
    public class Vector4Accumulator : Accumulator<Vector4>
    {
        private Vector4 v;

        public override void Reset ()
        {
            v = new Vector4 ();
        }

        public override void Add (Vector4 value, float weight)
        {
            v.x += value.x * weight;
            v.y += value.y * weight;
            v.z += value.z * weight;
            v.w += value.w * weight;
        }

        public override void Add (Vector4 value)
        {
            v.x += value.x;
            v.y += value.y;
            v.z += value.z;
            v.w += value.w;
        }

        public override void Sub (Vector4 value)
        {
            v.x -= value.x;
            v.y -= value.y;
            v.z -= value.z;
            v.w -= value.w;
        }

        public override Vector4 Get ()
        {
            return v;
        }
    
        public override Vector4 Get (float scale)
        {
            Vector4 result = v;
            result.x *= scale;
            result.y *= scale;
            result.z *= scale;
            result.w *= scale;
            return result;
        }
    }

    /// <summary>
    /// A componentwise sum of x, y and z, returned unrounded.
    /// </summary>
    public class Vector3Accumulator : Accumulator<Vector3>
    {
        private Vector3 v;

        public override void Reset ()
        {
            v = new Vector3 ();
        }

        public override void Add (Vector3 value, float weight)
        {
            v.x += value.x * weight;
            v.y += value.y * weight;
            v.z += value.z * weight;
        }

        public override void Add (Vector3 value)
        {
            v.x += value.x;
            v.y += value.y;
            v.z += value.z;
        }

        public override void Sub (Vector3 value)
        {
            v.x -= value.x;
            v.y -= value.y;
            v.z -= value.z;
        }

        public override Vector3 Get ()
        {
            return v;
        }
    
        public override Vector3 Get (float scale)
        {
            Vector3 result = v;
            result.x *= scale;
            result.y *= scale;
            result.z *= scale;
            return result;
        }
    }

    /// <summary>
    /// Works like Vector3Accumulator, for x and y only.
    /// </summary>
    public class Vector2Accumulator : Accumulator<Vector2>
    {
        private Vector2 v;

        public override void Reset ()
        {
            v = new Vector2 ();
        }

        public override void Add (Vector2 value, float weight)
        {
            v.x += value.x * weight;
            v.y += value.y * weight;
        }

        public override void Add (Vector2 value)
        {
            v.x += value.x;
            v.y += value.y;
        }

        public override void Sub (Vector2 value)
        {
            v.x -= value.x;
            v.y -= value.y;
        }
        
        public override Vector2 Get ()
        {
            return v;
        }
        
        public override Vector2 Get (float scale)
        {
            Vector2 result = v;
            result.x *= scale;
            result.y *= scale;
            return result;
        }
    }

}
