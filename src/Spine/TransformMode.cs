using System;

namespace Spine
{
    /// <summary>
    /// Bit 1 drops rotation or reflection, 2 drops scale, 4 drops reflection. OnlyTranslation is 7,
    /// NoScaleOrReflection is 6.
    /// </summary>
    [Flags]
    public enum TransformMode
    {
        Normal = 0,
        OnlyTranslation = 1 | 2 | 4, // no rotation, scale, or reflection
        NoRotationOrReflection = 1, // no rotation or reflection
        NoScale = 2, // no scale
        NoScaleOrReflection = 2 | 4 // no scale or reflection
    }
}
