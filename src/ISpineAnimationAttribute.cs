/*
 * Describes a state's animation sequence as an attribute. Each subclass constructor appends the
 * named animations, in order, to a shared list, and the loop variant marks only the final entry as
 * looping.
 */
using System.Collections.Generic;
using DorroNo;


public class SpineAnimationItem
{
    public string AnimationName;
    public bool Loop;

    public SpineAnimationItem()
    {

    }
}

public abstract class ISpineAnimationAttribute : CustomStateAttribute
{
    public List<SpineAnimationItem> Animations = new List<SpineAnimationItem>();

    protected ISpineAnimationAttribute()
    {
    }

    protected void AddItem(string animationName, bool loop = false)
    {
        this.Animations.Add(new SpineAnimationItem { AnimationName = animationName, Loop = loop });
    }
}
public class TargetAnimationAttribute : ISpineAnimationAttribute
{
    public TargetAnimationAttribute(string animation, params string[] sequences)
    {
        AddItem(animation);

        for (int i = 0; i < sequences.Length; ++i)
        {
            AddItem(sequences[i]);
        }
    }
}
public class LoopAnimationAttribute : ISpineAnimationAttribute
{
    public LoopAnimationAttribute(string animation, params string[] sequences)
    {
        AddItem(animation);

        for (int i = 0; i < sequences.Length; ++i)
        {
            AddItem(sequences[i]);
        }
        // Only the last item loops: ("a", "b") plays a once, then b repeatedly.
        Animations[Animations.Count - 1].Loop = true;
    }
}
