/*
 * Fade direction, In or Out, each with a continued form.
 */
using System;

namespace Mage.Effects {
	[ Serializable ]
	public enum MageAppFadingMode {
		In = 0,
		InContinued = 1,
		Out = 2,
		OutContinued = 3,
	}
}
