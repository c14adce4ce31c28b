/*
 * Serializable set of UI widget references for showing one drill's icon, ability, name, level and
 * passive bonus.
 */
using System;

[Serializable]
public class DrillInfoInPage
{
    public UI2DSprite icon;
    public DorroNo.UILocalizeText abilityName;
    public UILabel abilityValue;
    public DorroNo.UILocalizeText drillName;
    public UILabel drillLv;
    public UILabel passiveBonus;
}
