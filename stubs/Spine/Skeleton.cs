// Stand-in for the spine-csharp runtime's Skeleton, Skin and RegionAttachment: the skeleton keeps its
// tint alpha, flip, skin and the attachments put into its slots. The game's code mixes Spine
// versions, so both the old fields (a, flipX) and the newer properties (A, FlipX) are here.
using System.Collections.Generic;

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
        internal readonly Dictionary<string, RegionAttachment> slotAttachments = new Dictionary<string, RegionAttachment>();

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

    /// <summary>A textured quad in a slot: its rotation and offset give the corner positions.</summary>
    public class RegionAttachment
    {
        public RegionAttachment(string name) { Name = name; }

        public string Name { get; private set; }
        public float X, Y, Rotation;
        public float Width = 1f, Height = 1f;
        public float[] Offset { get; private set; } = new float[8];

        public void SetRotation(float rotation) { Rotation = rotation; }

        public void SetPositionOffset(float x, float y)
        {
            X = x;
            Y = y;
        }

        /// <summary>Computes the four corners of the quad around (X, Y), rotated by Rotation degrees.</summary>
        public void UpdateOffset()
        {
            float hw = Width / 2f, hh = Height / 2f;
            double rad = Rotation * System.Math.PI / 180.0;
            float cos = (float)System.Math.Cos(rad), sin = (float)System.Math.Sin(rad);
            float[] cx = { -hw, -hw, hw, hw }, cy = { -hh, hh, hh, -hh };
            for (int i = 0; i < 4; i++)
            {
                Offset[i * 2] = cx[i] * cos - cy[i] * sin + X;
                Offset[i * 2 + 1] = cx[i] * sin + cy[i] * cos + Y;
            }
        }
    }
}
