/*
 * Shows the search target by its SearchName text, after the base class loads the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBottomSearchText : UIBottomSearchBase
{
    [UIItem("lblName")] private Text lblName;
    
    public override void RefreshItem(int groupIndex)
    {
        base.RefreshItem(groupIndex);
        lblName.text = _searchElementDataItem.DataTemp.SearchName;

    }
}
