// Stand-in for spine-unity's SkeletonUtility (keeps the constraints of its bones and updates them
// after the animation each frame), SkeletonUtilityBone and the Spine inspector attributes
// SpineSlot and SpineSkin. SkeletonUtilityConstraint and SpineAttributeBase are in the game's own
// assembly, which this one cannot see: constraints are taken as MonoBehaviours (their DoUpdate is
// called by name) and the attributes derive from PropertyAttribute; only the editor reads their
// arguments, so they keep none.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonUtility : MonoBehaviour
    {
        readonly List<MonoBehaviour> m_constraints = new List<MonoBehaviour>();

        public void RegisterConstraint(MonoBehaviour constraint)
        {
            m_constraints.Add(constraint);
        }

        public void UnregisterConstraint(MonoBehaviour constraint)
        {
            m_constraints.Remove(constraint);
        }

        protected void LateUpdate()
        {
            foreach (var c in m_constraints.ToArray())
                Engine.CallByName(c, "DoUpdate", null, false);
        }
    }

    public class SkeletonUtilityBone : MonoBehaviour
    {
    }

    [System.AttributeUsage(System.AttributeTargets.Field, Inherited = true)]
    public class SpineSlot : PropertyAttribute
    {
        public SpineSlot(string startsWith = "", string dataField = "", bool includeNone = true)
        {
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field, Inherited = true)]
    public class SpineSkin : PropertyAttribute
    {
        public SpineSkin(string startsWith = "", string dataField = "", bool includeNone = true)
        {
        }
    }
}

namespace Spine.Unity.Modules.AttachmentTools
{
    public static class SpriteAttachmentExtensions
    {
        /// <summary>The quad that shows sprite in the named slot; nothing is drawn, so the slot does not keep it.</summary>
        public static RegionAttachment AttachUnitySprite(this Skeleton skeleton, string slotName, Sprite sprite, string shaderName = "Spine/Skeleton", bool applyPMA = true)
        {
            return new RegionAttachment();
        }
    }
}
