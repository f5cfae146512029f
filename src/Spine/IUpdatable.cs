/*
 * Declares the single-method contract for objects that can be updated with no arguments.
 */
namespace Spine {
	public interface IUpdatable {
		void Update ();
	}
}
