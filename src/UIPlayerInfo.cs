/*
 * Shows the player's profile and the settings in two tabs switched by toggles, and each tab
 * refreshes its content when it is shown. Profile data comes from the game manager's player info.
 * Name and head changes come back through the subscribed events, so the labels update while the
 * panel is open. The name field is limited by UTF-8 byte count as the player types, and the
 * entered text is passed to player info when editing ends. The music and vibration toggles write
 * straight to the sound manager.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// 玩家信息面板
/// </summary>
public class UIPlayerInfo : UIBase
{
    [UIItem("GroupInfo")]
    private Transform groupInfo;

    [UIItem("picHead")]
    Image picHead;

    [UIItem("lblName")]
    Text lblName;

    [UIItem("lblSegment")]
    Text lblSegment;

    [UIItem("lblID")]
    Text lblID;

    [UIItem("lblScore")]
    Text lblScore;

    [UIItem("picSegment")]
    Image picSegment;

    [UIItem("btnChangeHead")]
    Button btnChangeHead;

    [UIItem("btnChangeName")]
    Button btnChangeName;

    [UIItem("InputName")]
    InputField inputName;

    [UIItem("lblRank")]
    Text lblRank;

    [UIItem("GroupSetting")]
    Transform groupSetting;

    [UIItem("togVibrate")]
    Toggle togVibrate;

    [UIItem("togMusic")]
    Toggle togMusic;

    [UIItem("btnShare")]
    Button btnShare;

    [UIItem("btnSelect")]
    Button btnSelectLanguage;

    [UIItem("btnClose")]
    Button btnClose;

    [UIItem("togPlayerInfo")]
    Toggle togPlayerInfo;

    [UIItem("togSetting")]
    Toggle togSetting;

    [UIItem("GroupLanguage")]
    Transform groupLanguage;

    public List<LanguageItem> ListLanguage = new List<LanguageItem>();


    /// <summary>
    /// A limit in UTF-8 bytes, not characters: 12 ASCII letters fit, while four 3-byte Chinese
    /// characters reach it and a fifth is refused.
    /// </summary>
    int MaxLimit = 12;

    protected override void InitView()
    {
        base.InitView();
        GameTool.SetBtnFunc(btnClose, OnBtnCloseClick);
        GameTool.SetBtnFunc(btnShare, OnBtnShareClick);
        GameTool.SetBtnFunc(btnChangeHead, OnBtnChangeHeadClick);
        GameTool.SetBtnFunc(btnChangeName, OnBtnChangeNameClick);
        GameTool.SetBtnFunc(btnSelectLanguage, OnBtnSelectLanguageClick);

        togPlayerInfo.onValueChanged.AddListener(OnTogPlayerInfoValueChange);
        togSetting.onValueChanged.AddListener(OnTogSettingValueChange);
        togMusic.onValueChanged.AddListener(OnTogMusicValueChange);
        togVibrate.onValueChanged.AddListener(OnTogVibrateValueChange);

        for (int i = 0; i < ListLanguage.Count; i++)
        {
            // Copied so each lambda keeps its own index. Capturing i would make every button read
            // the final loop value.
            int index = i;
            GameTool.SetBtnFunc(ListLanguage[i].btn, () =>
            {
                OnBtnSelectLanguageClick(ListLanguage[index].Language);
            });
        }


        inputName.onEndEdit.AddListener(EndInputName);
        inputName.onValidateInput = _OnValidateInput;

        // Keeps the name and head current when they change elsewhere, for example from the head
        // selection view.
        SingletonMono<GameManager>.Instance.PlayerInfo.ActionOnNameCHange += PlayerInfoOnActionOnNameCHange;
        SingletonMono<GameManager>.Instance.PlayerInfo.ActionOnHeadCHange += PlayerInfoOnActionOnHeadCHange;
    }


    /// <summary>
    /// The sprite is assigned when the asynchronous load finishes, not when the event fires.
    /// </summary>
    private async void PlayerInfoOnActionOnHeadCHange(string icon)
    {
        picHead.sprite = await ResourcesManager.GetSprite(icon, "PlayerIcon/", ".png");
    }

    private void PlayerInfoOnActionOnNameCHange(string playerName)
    {
        lblName.text = playerName;
    }


    protected override void Open(params object[] values)
    {
        base.Open(values);
        RefreshPlayerInfo();
        // Setting isOn fires the listener only when the value changes, so the explicit refresh
        // above covers the case where the tab was already selected.
        togPlayerInfo.isOn = true;
    }

    /// <summary>
    /// The texts are filled only after both the head sprite and the atlas have loaded, since each
    /// await suspends the method first.
    /// </summary>
    private async void RefreshPlayerInfo()
    {

        picHead.sprite = await ResourcesManager.GetSprite(SingletonMono<GameManager>.Instance.PlayerInfo.Icon, "PlayerIcon/", ".png");
        var atlas = await ResourcesManager.GetSpriteAtlas("AtlasPublic");
        picSegment.sprite = atlas.GetSprite(SingletonMono<GameManager>.Instance.PlayerInfo.SegmentData.DataTemp.Icon);
        lblName.text = SingletonMono<GameManager>.Instance.PlayerInfo.Name;
        lblSegment.text = SingletonMono<GameManager>.Instance.PlayerInfo.SegmentData.DataTemp.Name;
        lblID.text = string.Format("ID:{0}", SingletonMono<GameManager>.Instance.PlayerInfo.ID);
        lblScore.text = SingletonMono<GameManager>.Instance.PlayerInfo.CumulativeScore.ToString();
        lblRank.text = SingletonMono<GameManager>.Instance.PlayerInfo.RankIndex.ToString();
    }

    private void RefreshSetting()
    {
        // Assigning isOn fires the toggle listeners when the value changes, which writes the same
        // value back to the sound manager.
        togMusic.isOn = SingleBase<SoundManager>.getInstance.IsSound;
        togVibrate.isOn = SingleBase<SoundManager>.getInstance.IsVibrate;
    }


    private void OnBtnCloseClick()
    {
        SingleBase<UIManager>.getInstance.Close<UIPlayerInfo>();
    }

    private void OnBtnShareClick()
    {

    }

    private void OnBtnChangeHeadClick()
    {
        SingleBase<UIManager>.getInstance.Open<UISelectHeadView>();
    }


    private void OnBtnChangeNameClick()
    {
        // The field opens with the current name as its text.
        inputName.text = lblName.text;
        inputName.gameObject.SetActive(true);
        inputName.Select();
    }

    private void OnBtnSelectLanguageClick()
    {
        groupLanguage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Used by each language button: it logs the chosen language and hides the language list.
    /// </summary>
    private void OnBtnSelectLanguageClick(SystemLanguage language)
    {
        Debug.Log(language);
        groupLanguage.gameObject.SetActive(false);
    }

    private void OnTogPlayerInfoValueChange(bool isOn)
    {
        groupInfo.gameObject.SetActive(isOn);
        if (isOn)
        {
            RefreshPlayerInfo();
        }
    }

    private void OnTogSettingValueChange(bool isOn)
    {
        groupSetting.gameObject.SetActive(isOn);
        if (isOn)
        {
            RefreshSetting();
        }
    }

    private void OnTogMusicValueChange(bool isOn)
    {
        SingleBase<SoundManager>.getInstance.IsSound = isOn;
    }

    private void OnTogVibrateValueChange(bool isOn)
    {
        SingleBase<SoundManager>.getInstance.IsVibrate = isOn;
    }

    private void EndInputName(string txt)
    {
        // Called when editing ends; the text as typed is passed on, even if it is empty or
        // unchanged.
        inputName.gameObject.SetActive(false);
        SingletonMono<GameManager>.Instance.PlayerInfo.SetName(txt);
    }

    private char _OnValidateInput(string text, int charIndex, char addedChar)
    {
        // The whole text plus the new character is measured. Returning '\0' makes the InputField
        // drop the character, so input stops at the byte limit.
        if (Encoding.UTF8.GetBytes(text + addedChar).Length > MaxLimit)
        {
            return '\0';
        }
        return addedChar;
    }

   
}

/// <summary>
/// Pairs a language with its button. It is serializable so ListLanguage can be filled in the
/// inspector.
/// </summary>
[Serializable]
public class LanguageItem
{
    public SystemLanguage Language;
    public Button btn;
}
