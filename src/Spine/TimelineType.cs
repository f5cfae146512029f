/*
 * Internal enumeration naming each timeline kind, from bone transforms through the constraint
 * timelines.
 */
namespace Spine {
internal enum TimelineType {
		Rotate, Translate, Scale, Shear, Attachment, Color, Deform, Event, DrawOrder,
		IkConstraint, TransformConstraint, 
		PathConstraintPosition, PathConstraintSpacing, PathConstraintMix
	}
}
