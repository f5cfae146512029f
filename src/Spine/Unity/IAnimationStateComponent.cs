/*
 * Declares a component contract that exposes an AnimationState.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity {
	public interface IAnimationStateComponent {
		AnimationState AnimationState { get; }
	}
}
