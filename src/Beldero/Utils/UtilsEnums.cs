/*
 * Names grayscale conversion modes and spline interpolation kinds as fixed integer codes.
 */
namespace Beldero.Utils {
	public enum GrayscaleMode {
		Lightness = 0,
		Luminosity = 1,
		Average = 2,
		Perceived = 3,
		W3C = 4,
	}

	public enum SplineType {
		Linear = 0,
		Cubic = 1,
		Catmull = 2,
		Hermite = 3,
	}
}
