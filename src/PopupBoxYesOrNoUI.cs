/*
 * Extends the Yes box with a No button that first closes the box, then runs the caller's No
 * action.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupBoxYesOrNoUI : PopupBoxYesUI
{
    protected Text lblBtnNoText;
    protected Button btnNo;

    protected override void InitView()
    {
        base.InitView();
        lblBtnNoText = GetChildElement<Text>("lblBtnNoText");
        btnNo = GetChildElement<Button>("btnNo");
        // Replaces the Yes value set by the base InitView, so both buttons close the YesOrNo view.
        _popupBoxType = PopupBoxType.YesOrNo;
    }

    public override void SetData(PopupBoxData data)
    {
        base.SetData(data);
        
        GameTool.SetBtnFunc(btnNo, () =>
        {
            PopupBoxManager.Close(_popupBoxType);
            data.btnNoEvent?.Invoke();
        });

    }

}
