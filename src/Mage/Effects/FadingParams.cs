/*
 * Default look of the screen fade: the colour the screen fades to.
 */
using System;
using UnityEngine;

namespace Mage.Effects {
	[ Serializable ]
	public class FadingParams {
		public Color color = Color.black;
	}
}
