using UnityEngine;

public static class PlatformUtils
{
  // Screen pixels per centimetre; a device that does not report its dpi counts as 160 dpi.
  public static float PixelsPerCm
  {
    get
    {
      float dpi = Screen.dpi;
      return (dpi > 0 ? dpi : 160) / 2.54f;
    }
  }
}
