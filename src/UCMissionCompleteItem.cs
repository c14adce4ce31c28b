/*
 * Fills one reward slot. It shows either the atlas sprite picked by name or a 2D sprite loaded
 * from resources, and hides the other. It then sets the localized name and the count formatted
 * with ToPriceString.
 */
using UnityEngine;
using DorroNo;

public class UCMissionCompleteItem : XBehaviour {

    public UI2DSprite itemIcon;
    public UISprite itemSprite;
    public UILocalizeText itemName;
    public UILabel itemCount;

    public void SetDataSource( bool isIcon,
        string iconName, string nameKey, int Count)
    {
        if(isIcon)
        {
            itemSprite.SetActive(true);
            itemIcon.SetActive(false);

            itemSprite.spriteName = iconName;
        }
        else
        {
            itemSprite.SetActive(false);
            itemIcon.SetActive(true);
            
            itemIcon.sprite2D = ResourceManager.LoadSprite(iconName);
        }

        
        itemName.key = nameKey;
        // The key is stored alongside the looked-up text.
        itemName.value = Localization.Get(nameKey, true);

        itemCount.text = Count.ToPriceString();
    }
}
