/*
 * Marks Unity objects for disposal by renaming them to GC_NAME and later destroys all of them in
 * one sweep. MarkGC renames only objects with a negative instance ID; GCCollect scans every loaded
 * object, gathers those with exactly that name, moves materials to the front and destroys each.
 */
using System.Collections.Generic;

using UnityEngine;


namespace Beldero.Utils
{
  public static class RuntimeAssets
  {
    public const string GC_NAME = "\u0007 DELETE ME \u0007";

    // Assumes that all delete me assets are GC.

    public static void GCCollect()
    {
      List<Object> to_destroy = null;
      foreach(var obj in Resources.FindObjectsOfTypeAll(typeof(Object))) {
        // Unity's overloaded == treats already destroyed objects as null, so they are skipped.
        if(obj == null || obj.name != GC_NAME) {
          continue;
        }
        to_destroy = to_destroy ?? new List<Object>();
        to_destroy.Add(obj);
      }
      if(to_destroy != null) {
        Order<Material>(to_destroy);

        int destroyed = 0;
        for(int i = 0; i < to_destroy.Count; ++i) {
          var obj = to_destroy[i];
          // An exception from one Destroy is swallowed so the remaining objects are still
          // destroyed.
          try {
            if(obj != null) {
              Object.Destroy(obj);
              ++destroyed;
            }
          } catch {
          }
        }
      }
      to_destroy_set.Clear();
    }

    private static void Order<T>(List<Object> to_destroy) where T : Object
    {
      // Example: [A, M1, B, M2] becomes [M1, M2, B, A]; materials keep their relative order, other
      // objects may not.
      int keep = 0;
      for(int i = 0; i < to_destroy.Count; ++i) {
        var x = to_destroy[i] as T;
        if(x != null) {
          if(i > keep) {
            to_destroy[i] = to_destroy[keep];
            to_destroy[keep] = x;
          }
          ++keep;
        }
      }
    }

    private static HashSet<Object> to_destroy_set = new HashSet<Object>();

    public static T MarkGC<T>(this T obj, bool mark = true) where T : Object
    {
      if(obj == null) {
        return default(T);
      }
      // Objects with a non-negative ID are returned unrenamed, as are all objects when mark is
      // false.
      if(obj.GetInstanceID() >= 0) {
        return obj;
      }
      if(mark) {
        obj.name = GC_NAME;
      }
      return obj;
    }
  }
}
