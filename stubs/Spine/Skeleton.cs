// Stand-in for the spine-csharp runtime's Skeleton, Skin and RegionAttachment: the skeleton keeps its
// tint alpha, flip and skin; nothing is drawn, so an attachment keeps no place. The game's code mixes
// Spine versions, so both the old fields (a, flipX) and the newer properties (A, FlipX) are here.
namespace Spine
{
    public class Skin
    {
        public Skin(string name) { Name = name; }
        public string Name { get; private set; }
        public override string ToString() { return Name; }
    }

    public class Skeleton
    {
        public float a = 1f;
        public bool flipX;

        public float A { get { return a; } set { a = value; } }
        public bool FlipX { get { return flipX; } set { flipX = value; } }

        public Skin Skin { get; private set; }

        /// <summary>Switches to the named skin (there is no skeleton data to check the name against).</summary>
        public void SetSkin(string skinName)
        {
            Skin = skinName == null ? null : new Skin(skinName);
        }
    }

    /// <summary>A textured quad in a slot; nothing is drawn, so its rotation and offset are not kept.</summary>
    public class RegionAttachment
    {
        public void SetRotation(float rotation) { }
        public void SetPositionOffset(float x, float y) { }
        public void UpdateOffset() { }
    }
}
