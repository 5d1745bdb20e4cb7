/*
 * Default look of the dimmed screen behind a view such as the parental gate: its colour with alpha.
 */
using System;
using UnityEngine;

namespace Mage.Effects {
	[ Serializable ]
	public class BackScreenParams {
		public Color color = new Color( 0f, 0f, 0f, 0.5f );
	}
}
