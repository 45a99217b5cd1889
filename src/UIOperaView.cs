/*
 * Plays a queued sequence of dialog lines as a story scene, with optional circular mask
 * transitions before the first line and after the last. RefreshUI is the entry point: it fills the
 * id queue, plays the opening mask if the chapter asks for one, then calls PlayOpera, which takes
 * one id at a time, shows a portrait for talk lines and types the text with a tween. Taps, the
 * auto toggle and the AutoPlay coroutine all share isPlayStepOver: while it is false they show the
 * full line, and while it is true they advance. When the queue is empty the closing mask runs if
 * configured, then the view closes and notifies the controller. Skip does the same at once, after
 * killing the running tween and coroutine.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIOperaView : UIBase
{
    [UIItem("picBackground")]
    Image picBackground;

    [UIItem("picTalk")]
    Image picTalk;

    [UIItem("picPerson")]
    Image picPerson;

    [UIItem("picNext")]
    Image picNext;

    [UIItem("lblTalk")]
    Text lblTalk;

    [UIItem("lblName")]
    Text lblName;

    [UIItem("btnNext")]
    Button btnNext;

    [UIItem("btnSkip")]
    Button btnSkip;

    [UIItem("togAuto")]
    Toggle togAuto;

    [UIItem("GroupMask")]
    Transform GroupMask;

    [UIItem("picUnmask")]
    Transform tranUnmask;

    [UIItem("picPerson")]
    DOTweenAnimation personTween;

    [UIItem("lblChapterName")]
    Text lblChapterName;


    /// <summary>
    /// Marker objects that are only hidden at start; nothing else in this view reads them.
    /// </summary>
    [Header("背景框位置列表")]
    public List<Transform> listPointDialog = new List<Transform>();

    /// <summary>
    /// Screen positions indexed by a line's PersonPosition and by the chapter's mask positions. An
    /// index past the end of the list throws.
    /// </summary>
    [Header("人物位置列表")]
    public List<Transform> listPointPerson = new List<Transform>();

    /// <summary>
    /// Typing time per character: a 20-character line with 0.1 takes 20 * 0.1 = 2 seconds.
    /// </summary>
    [Header("每个字的弹出时间")]
    public float talkFontTime = 0.1f;

    protected OperaController _operaController;
    protected OperaDataModule _operaDataModule;
    /// <summary>
    /// True once the current line is fully shown. Taps, the auto timer and the auto toggle use it
    /// to choose between finishing the line and advancing.
    /// </summary>
    protected bool isPlayStepOver;
    protected Sprite lastSprite;

    /// <summary>
    /// Dialog ids still to play, consumed from the front.
    /// </summary>
    protected List<int> listOpera = new List<int>();
    /// <summary>
    /// Either the typing tween of the current line or the closing-mask tween, so a single Kill
    /// stops whichever is running.
    /// </summary>
    protected Tweener _tweener;
    protected OperaDataItem data;
    protected Coroutine coroAutoPlay;

    /// <summary>
    /// The mask hole scales between zero (closed) and 30 times its size (open).
    /// </summary>
    private Vector3 sizeMaxUnmask = Vector3.one * 30;
    private Vector3 sizeMinUnmask = Vector3.zero;


    protected override void InitView()
    {
        base.InitView();

        GameTool.SetBtnFunc(btnNext, OnBtnNextClick);
        _operaController = SingletonMono<GameManager>.Instance.ControllerManager.GetController<OperaController>();
        _operaDataModule = DataModuleManger.GetDataModule<OperaDataModule>();


        // Hidden so the marker objects do not render; only their positions are used.
        foreach (Transform tran in listPointDialog)
        {
            tran.gameObject.SetActive(false);
        }
        foreach (Transform tran in listPointPerson)
        {
            tran.gameObject.SetActive(false);
        }

        GameTool.SetBtnFunc(btnSkip, OnBtnSkipClick);
        togAuto.onValueChanged.AddListener(OnTogAutoValueChanged);
    }

    /// <summary>
    /// Turning auto on after a line has finished advances at once, because that line's completion
    /// callback, the only other place AutoPlay starts, has already run.
    /// </summary>
    private void OnTogAutoValueChanged(bool isSelect)
    {
        if (!isSelect)
        {
            if (coroAutoPlay != null)
            {
                StopCoroutine(coroAutoPlay);
            }
        }
        else if (isPlayStepOver)
        {
            PlayOpera();
        }
    }

    private void OnBtnSkipClick()
    {
        // A killed DOTween tween does not fire onComplete, so neither the typing end nor the
        // closing mask's close-and-notify runs after the skip.
        if (_tweener != null)
        {
            _tweener.Kill();
        }

        if (coroAutoPlay != null)
        {
            StopCoroutine(coroAutoPlay);
        }
        SDKManager.LogEvent("Game_Story_Jump");
        SingleBase<UIManager>.getInstance.Close<UIOperaView>();
        _operaController.OnOperaComplate();
    }

    protected override void Open(params object[] values)
    {
        base.Open(values);
    }


    private void OnBtnNextClick()
    {
       
        // The first tap on a typing line shows it in full; a second tap moves on, and a pending
        // auto-advance is dropped.
        if (isPlayStepOver)
        {
            if (coroAutoPlay != null)
            {
                StopCoroutine(coroAutoPlay);
            }
            PlayOpera();
        }
        else
        {
            // Killing the typing tween stops its completion callback, so no auto-advance is
            // started for a line finished by a tap.
            if (_tweener != null)
            {
                _tweener.Kill();
            }
            isPlayStepOver = true;
            picNext.gameObject.SetActive(true);
            lblTalk.text = data.DataTemp.DialogDes.Replace("{PName}", SingletonMono<GameManager>.Instance.PlayerInfo.Name);
            lblName.text = data.DataTemp.PersonName;
        }
    }

    /// <summary>
    /// 播放剧情
    /// </summary>
    protected async void PlayOpera()
    {
        // While the mask opens or closes, no line starts and the end is not run again.
        if (GroupMask.gameObject.activeSelf)
        {
            return;
        }

        // Take the next id from the front of the queue; every call consumes exactly one line.
        if (listOpera.Count > 0)
        {
            int dataId = listOpera[0];
            listOpera.RemoveAt(0);
            data = _operaDataModule.GetData(dataId);
            isPlayStepOver = false;

            if (lastSprite != null)
            {
                Addressables.Release(lastSprite);
            }

            picNext.gameObject.SetActive(false);
            if (data.operaType == OperaType.Aside)
            {
                picPerson.gameObject.SetActive(false);
            }
            else if (data.operaType == OperaType.Talk)
            {
                // The portrait is moved before the sprite load and shown after it. Because
                // PlayOpera is async void, the caller continues while the load is pending.
                picPerson.transform.position = listPointPerson[data.DataTemp.PersonPosition].position;
                picPerson.sprite = await ResourcesManager.GetSprite(data.DataTemp.PersonImage, "DialogActor/", ".png");
                picPerson.gameObject.SetActive(true);

                // Replays the portrait's tween from the start for each talk line.
                personTween.DORestart();
                // A tap during the load has shown this line in full, or moved on to the next one.
                if (isPlayStepOver || data.DataTemp.ID != dataId)
                {
                    return;
                }
            }

            // Cleared so DOText types the new line from empty rather than from the previous text.
            lblTalk.text = "";
            lblName.text = data.DataTemp.PersonName;
            string talk = data.DataTemp.DialogDes.Replace("{PName}", SingletonMono<GameManager>.Instance.PlayerInfo.Name);
            float duration = talk.Length * talkFontTime;
            _tweener = lblTalk.DOText(talk, duration);
            _tweener.SetEase(Ease.Linear);
            // The line becomes complete only when typing ends. Auto-advance is scheduled here only
            // when the toggle is on at that moment.
            _tweener.onComplete += () =>
            {
                isPlayStepOver = true;
                picNext.gameObject.SetActive(true);
                if (togAuto.isOn)
                {
                    coroAutoPlay = StartCoroutine(AutoPlay());
                }
               
            };
        }
        else
        {
            // Queue empty: the closing step runs once the optional closing mask finishes.
            Action act = () =>
            {
                SingleBase<UIManager>.getInstance.Close<UIOperaView>();
                _operaController.OnOperaComplate();
            };

            var chapterGameData = _operaController.NowChapterGameDataItem;

            // IsFront picks the Front or Back pair of settings. For example, a front chapter with
            // FrontOpenB set to True closes the mask around the point at FrontPositionB, then
            // closes the view.
            if (_operaController.IsFront)
            {
                if (chapterGameData.DataTemp.FrontOpenB == (int)CommonBool.True)
                {
                    CloseMask(act, chapterGameData.DataTemp.FrontPositionB);
                }
                else
                {
                    GroupMask.gameObject.SetActive(false);
                    act();
                }
            }
            else
            {
                if (chapterGameData.DataTemp.BackOpenB == (int)CommonBool.True)
                {
                    CloseMask(act, chapterGameData.DataTemp.BackPositionB);
                }
                else
                {
                    GroupMask.gameObject.SetActive(false);
                    act();
                }
            }
        }
    }

    protected IEnumerator AutoPlay()
    {
        // Waits the configured delay, then advances. If the line is somehow not complete, it shows
        // the line in full in the same way a tap does.
        yield return GameConfig.WaitForSecondsByOne;
        if (isPlayStepOver)
        {
            PlayOpera();
        }
        else
        {
            if (_tweener != null)
            {
                _tweener.Kill();
            }
            isPlayStepOver = true;
            picNext.gameObject.SetActive(true);
            lblTalk.text = data.DataTemp.DialogDes.Replace("{PName}", SingletonMono<GameManager>.Instance.PlayerInfo.Name);
            lblName.text = data.DataTemp.PersonName;
        }
    }



    /// <summary>
    /// Opens the hole: it is centred on a person point, scaled from zero to full size over
    /// TimeOperalMask, and then the mask is hidden and the callback runs.
    /// </summary>
    void OpenMask(Action onComplete, int indexPos)
    {
        GroupMask.gameObject.SetActive(true);
        tranUnmask.transform.position = listPointPerson[indexPos].transform.position;
        tranUnmask.localScale = sizeMinUnmask;
        // DOTween reads the getter as the start value, so the tween always starts from the closed
        // size.
        var t = DOTween.To(() =>
        {
            return sizeMinUnmask;
        }, x =>
        {
            tranUnmask.localScale = x;
        }, sizeMaxUnmask, GameConfig.TimeOperalMask);

        t.SetEase(Ease.Linear);
        t.onComplete += () =>
        {
            GroupMask.gameObject.SetActive(false);
            onComplete?.Invoke();
        };
    }

    /// <summary>
    /// Mirror of OpenMask, shrinking the hole from full size to zero before hiding the mask and
    /// running the callback.
    /// </summary>
    void CloseMask(Action onComplete, int indexPos)
    {
        GroupMask.gameObject.SetActive(true);
        tranUnmask.transform.position = listPointPerson[indexPos].transform.position;
        tranUnmask.localScale = sizeMaxUnmask;
        // Kept as the current tween, so skip kills it and its end does not run after the skip.
        var t = _tweener = DOTween.To(() =>
        {
            return sizeMaxUnmask;
        }, x =>
        {
            tranUnmask.localScale = x;
        }, sizeMinUnmask, GameConfig.TimeOperalMask);

        t.SetEase(Ease.Linear);
        t.onComplete += () =>
        {
            GroupMask.gameObject.SetActive(false);
            onComplete?.Invoke();
        };
    }



    /// <summary>
    /// Entry point for a scene: it hides the dialog parts, replaces the queue with the given ids,
    /// and starts the first line only after the optional opening mask.
    /// </summary>
    public void RefreshUI(List<int> listOperaId)
    {
        picNext.gameObject.SetActive(false);
        picPerson.gameObject.SetActive(false);
        picTalk.gameObject.SetActive(false);
        btnSkip.gameObject.SetActive(false);

        listOpera.Clear();
        listOpera.AddRange(listOperaId);
        // Each scene starts with auto off. If the toggle was on, its listener runs and stops any
        // pending auto-advance.
        togAuto.isOn = false;
        Action act = () =>
        {
            picTalk.gameObject.SetActive(true);
            btnSkip.gameObject.SetActive(true);
            PlayOpera();
        };

        var chapterGameData = _operaController.NowChapterGameDataItem;
        // Same Front/Back choice as at the end, but using the F settings for the opening mask.
        if (_operaController.IsFront)
        {
            if (chapterGameData.DataTemp.FrontOpenF == (int)CommonBool.True)
            {
                OpenMask(act, chapterGameData.DataTemp.FrontPositionF);
            }
            else
            {
                // Hidden before act runs, because PlayOpera returns at once while the mask object
                // is active.
                GroupMask.gameObject.SetActive(false);
                act();
            }
        }
        else
        {
            if (chapterGameData.DataTemp.BackOpenF == (int)CommonBool.True)
            {
                OpenMask(act, chapterGameData.DataTemp.BackPositionF);
            }
            else
            {
                GroupMask.gameObject.SetActive(false);
                act();
            }
        }
    }
}
