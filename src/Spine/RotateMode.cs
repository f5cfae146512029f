/*
 * Enumerates three rotate modes: Tangent, Chain and ChainScale.
 */
using UnityEngine;

namespace Spine {
	public enum RotateMode {
		Tangent, Chain, ChainScale
	}
}
