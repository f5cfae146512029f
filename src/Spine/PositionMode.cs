/*
 * Enumerates the two position modes, Fixed and Percent.
 */
using UnityEngine;

namespace Spine {
	public enum PositionMode {
		Fixed, Percent
	}
}
