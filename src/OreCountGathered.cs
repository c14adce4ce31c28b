/*
 * A floating count label: SetDataSource shows the amount after an "x" and destroys the object once
 * its position tween finishes.
 */
using UnityEngine;
using DorroNo;

public class OreCountGathered : XBehaviour
{
    public UILabel count;
    public TweenPosition tween;

    public void SetDataSource(int count)
    {
        this.count.text = "x" + count.ToPriceString();
        tween.SetOnFinished(() => 
        {
            Destroy(gameObject);
        });
    }

    public void SetColor(Color color)
    {
        count.color = color;
    }
}
