/*
 * Shows the search target as its shadow image, loaded by name from SearchElement/ with a .png
 * suffix.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBottomSearchItem : UIBottomSearchBase
{
    [UIItem("picIcon")] private Image picIcon;
    
    public override async void RefreshItem(int groupIndex)
    {
        base.RefreshItem(groupIndex);
        picIcon.sprite =  await ResourcesManager.GetSprite(_searchElementDataItem.DataTemp.ShadowImage, "SearchElement/", ".png");

    }
}
