/*
 * Enumerates four blend modes: normal, additive, multiply and screen, in that order.
 */
using UnityEngine;

namespace Spine {
	public enum BlendMode {
		normal,
		additive,
		multiply,
		screen
	}
}
