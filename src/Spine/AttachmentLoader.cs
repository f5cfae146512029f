/*
 * Declares a factory interface that creates region, mesh, bounding-box and path attachments for a
 * skin; only region and mesh take a path.
 */
using System;
namespace Spine {
	public interface AttachmentLoader {
		RegionAttachment NewRegionAttachment (Skin skin, String name, String path);
		MeshAttachment NewMeshAttachment (Skin skin, String name, String path);
		BoundingBoxAttachment NewBoundingBoxAttachment (Skin skin, String name);
		PathAttachment NewPathAttachment (Skin skin, String name);
	}
}
