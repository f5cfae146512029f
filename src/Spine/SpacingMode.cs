/*
 * Enumerates three spacing modes: Length, Fixed and Percent.
 */
using UnityEngine;

namespace Spine {
	public enum SpacingMode {
		Length, Fixed, Percent
	}
}
