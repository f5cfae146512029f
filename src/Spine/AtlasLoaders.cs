/*
 * Declares the texture format, filtering and wrap enums, and a loader interface that loads a
 * texture for an atlas page from a path and unloads a texture object.
 */
using System;
using UnityEngine;

namespace Spine {
	public enum Format { Alpha, Intensity, LuminanceAlpha, RGB565, RGBA4444, RGB888, RGBA8888 }

	public enum TextureFilter { Nearest, Linear, MipMap, MipMapNearestNearest, MipMapLinearNearest, MipMapNearestLinear, MipMapLinearLinear }

	public enum TextureWrap { MirroredRepeat, ClampToEdge, Repeat }

	public interface TextureLoader {
		void Load (AtlasPage page, String path);
		void Unload (object texture);
	}
}
