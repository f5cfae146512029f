// Stand-in for the Spine runtime: skeleton data that the host builds (the art is missing), the posed
// skeleton with its bones, slots, skins and attachments.
using System;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>
    /// Spine's ExposedList is its own class with a public Items array; here it is a plain List that
    /// adds nothing.
    /// </summary>
    public class ExposedList<T> : List<T> { }

    public class Event { }

    public class AtlasPage
    {
        public string name;
        public object rendererObject;
    }

    public class BoneData
    {
        public readonly string name;
        public readonly BoneData parent;
        public float x, y;
        public BoneData(string name, BoneData parent) { this.name = name; this.parent = parent; }
    }

    public class SlotData
    {
        public readonly string name;
        public readonly BoneData boneData;
        /// <summary>The attachment shown in the setup pose, or null.</summary>
        public string attachmentName;
        public SlotData(string name, BoneData boneData) { this.name = name; this.boneData = boneData; }
    }

    public abstract class Attachment
    {
        public string Name { get; }
        protected Attachment(string name) { Name = name; }
    }

    public class RegionAttachment : Attachment { public RegionAttachment(string name) : base(name) { } }
    public class MeshAttachment : Attachment { public MeshAttachment(string name) : base(name) { } }
    public class BoundingBoxAttachment : Attachment { public BoundingBoxAttachment(string name) : base(name) { } }
    public class PathAttachment : Attachment { public PathAttachment(string name) : base(name) { } }

    /// <summary>Named attachments for each slot.</summary>
    public class Skin
    {
        readonly Dictionary<(int, string), Attachment> attachments = new Dictionary<(int, string), Attachment>();
        public string Name { get; }
        public Skin(string name) { Name = name; }

        public void AddAttachment(int slotIndex, string name, Attachment attachment) => attachments[(slotIndex, name)] = attachment;
        public Attachment GetAttachment(int slotIndex, string name) => attachments.TryGetValue((slotIndex, name), out Attachment a) ? a : null;
    }

    public class Animation
    {
        public readonly string name;
        public readonly float duration;
        public Animation(string name, float duration) { this.name = name; this.duration = duration; }
    }

    public class SkeletonData
    {
        public readonly ExposedList<BoneData> bones = new ExposedList<BoneData>();
        public readonly ExposedList<SlotData> slots = new ExposedList<SlotData>();
        public readonly ExposedList<Skin> skins = new ExposedList<Skin>();
        public readonly ExposedList<Animation> animations = new ExposedList<Animation>();
        /// <summary>Attachments that no skin overrides.</summary>
        public Skin defaultSkin = new Skin("default");

        public Skin FindSkin(string name) => skins.Find(s => s.Name == name);
        public Animation FindAnimation(string name) => animations.Find(a => a.name == name);
    }

    public class Bone
    {
        readonly Skeleton skeleton;
        public readonly BoneData data;
        public readonly Bone parent;

        internal Bone(BoneData data, Skeleton skeleton, Bone parent) { this.data = data; this.skeleton = skeleton; this.parent = parent; }

        /// <summary>
        /// Spine takes world positions from UpdateWorldTransform with rotation, scale and the
        /// skeleton's position; here they are only the setup x and y summed up the parent chain.
        /// </summary>
        float X => data.x + (parent == null ? 0f : parent.X);
        float Y => data.y + (parent == null ? 0f : parent.Y);
        /// <summary>Relative to the skeleton's origin; FlipX mirrors it.</summary>
        public float WorldX => skeleton.FlipX ? -X : X;
        public float WorldY => Y;
    }

    public class Slot
    {
        public readonly SlotData data;
        public Bone Bone { get; }
        public Attachment Attachment { get; set; }
        internal Slot(SlotData data, Bone bone) { this.data = data; Bone = bone; }
    }

    public class Skeleton
    {
        readonly SkeletonData data;
        readonly List<Bone> bones = new List<Bone>();
        readonly List<Slot> slots = new List<Slot>();
        public Skin Skin { get; private set; }
        public bool FlipX;

        public Skeleton(SkeletonData data)
        {
            this.data = data;
            foreach (BoneData b in data.bones)
                bones.Add(new Bone(b, this, b.parent == null ? null : bones[data.bones.IndexOf(b.parent)]));
            for (int i = 0; i < data.slots.Count; i++)
            {
                SlotData s = data.slots[i];
                slots.Add(new Slot(s, bones[data.bones.IndexOf(s.boneData)]));
                if (s.attachmentName != null) slots[i].Attachment = GetAttachment(i, s.attachmentName);
            }
        }

        /// <summary>Throws on an unknown name; attaches the new skin's attachments of the setup pose.</summary>
        public void SetSkin(string skinName)
        {
            Skin skin = data.FindSkin(skinName);
            if (skin == null) throw new ArgumentException("Skin not found: " + skinName, nameof(skinName));
            for (int i = 0; i < slots.Count; i++)
            {
                string setup = slots[i].data.attachmentName;
                Attachment a = setup == null ? null : skin.GetAttachment(i, setup);
                if (a != null) slots[i].Attachment = a;
            }
            Skin = skin;
        }

        public Slot FindSlot(string slotName) => slots.Find(s => s.data.name == slotName);

        public Attachment GetAttachment(int slotIndex, string attachmentName) =>
            Skin?.GetAttachment(slotIndex, attachmentName) ?? data.defaultSkin.GetAttachment(slotIndex, attachmentName);

        /// <summary>Throws when the slot or the attachment is not found.</summary>
        public void SetAttachment(string slotName, string attachmentName)
        {
            int i = slots.FindIndex(s => s.data.name == slotName);
            if (i < 0) throw new Exception("Slot not found: " + slotName);
            Attachment a = attachmentName == null ? null : GetAttachment(i, attachmentName);
            if (attachmentName != null && a == null) throw new Exception("Attachment not found: " + attachmentName + ", for slot: " + slotName);
            slots[i].Attachment = a;
        }
    }
}
