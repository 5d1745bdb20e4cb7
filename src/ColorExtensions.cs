using UnityEngine;

public static class ColorExtensions
{
  // The same colour with another alpha.
  public static Color SetA(this Color color, float a)
  {
    color.a = a;
    return color;
  }
}
