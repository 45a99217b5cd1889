/*
 * Base for UI views. On Awake it records the view name and Canvas, indexes every descendant
 * transform by name, and fills [UIItem] fields with matching child components. Show(true)
 * activates the object, calls Open and may start the open animation. Show(false) either hides at
 * once or lets AnimationPlayTools decide when hiding, Close and CloseCallBack happen.
 * picCloseMask_ is shown while an animation runs and hidden once it finishes. UIItemAttribute
 * supplies the child name used for field binding.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;


[AttributeUsage(AttributeTargets.Field)]
public class UIItemAttribute : Attribute
{
    public string ItemName { get; set; }
    public UIItemAttribute(string _name)
    {
        this.ItemName = _name;
    }
}

public abstract class UIBase : MonoBase
{

    protected string viewName;
    [HideInInspector]
    public Canvas Canvas;
    public bool isMaxLayer;
    public Action CloseCallBack;
    /// <summary>
    /// Maps object names to transforms within this view, including the view's own transform. If two
    /// objects share a name, the one visited last in the depth-first walk wins.
    /// </summary>
    private Dictionary<string, Transform> objDic = new Dictionary<string, Transform>();
    public bool IsAutoPlayOpenAnimation = true;
    public bool IsAutoPlayCloseAnimation = true;
    public string ViewName
    {
        get { return viewName; }
    }

    public AnimationPlayTools AnimationPlayTools { get; private set; }

    protected Image picCloseMask_;
    private Action CloseAction;
    protected override void Awake()
    {
        viewName = transform.name;
        Canvas = transform.GetComponent<Canvas>();
        InitView();
    }

    protected virtual void InitView()
    {
        // The order matters: objDic must be filled before CheckUIItem and GetChildElement run, or
        // every lookup returns null.
        this.AnimationPlayTools = GetComponent<AnimationPlayTools>();//初始化动画表现播放工具
        CheckObjDic(transform);
        CheckUIItem();

        picCloseMask_ = GetChildElement<Image>("picCloseMask_");
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        OnActive();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        OnDisActive();
    }

    protected virtual void OnActive()
    {

    }

    protected virtual void OnDisActive()
    {

    }

    protected virtual void OpenAnimationCallBack()
    {
    }

    protected virtual void Open(params object[] values)
    {
    }

    protected virtual void Close()
    {
    }

    public void Show(bool isShow, params object[] value)
    {
        if (isShow)
        {
            gameObject.SetActive(isShow);
            Open(value);
            // Without AnimationPlayTools the view opens at once, and the mask is forced off
            // because no animation will clear it.
            if (this.AnimationPlayTools == null)
            {
                if (picCloseMask_ != null)
                    picCloseMask_.gameObject.SetActive(false);
                return;
            }
            if (IsAutoPlayOpenAnimation)
            {
                OnPlayOpenAnimation();
            }
        }
        else
        {
            // The mask goes up at the start of every close and is taken down by whichever path
            // below finishes the close.
            if (picCloseMask_ != null)
                picCloseMask_.gameObject.SetActive(true);

            // Immediate path: CloseCallBack runs first, then the object is deactivated and Close
            // is called.
            if (this.AnimationPlayTools == null)
            {
                if (picCloseMask_ != null)
                    picCloseMask_.gameObject.SetActive(false);
                CloseCallBack?.Invoke();
                gameObject.SetActive(isShow);
                Close();
                
                return;
            }

            if (IsAutoPlayCloseAnimation)
            {
                // The captured isShow is false here, so this lambda deactivates the object once
                // the close animation reports completion.
                CloseAction = () =>
                {
                    CloseCallBack?.Invoke();
                    if(picCloseMask_!=null)
                        picCloseMask_.gameObject.SetActive(false);
                    gameObject.SetActive(isShow);
                    Close();
                };
                AnimationPlayTools.OnPlayClose(CloseAction);
                return;
            }
            // With auto close off, the animation end runs only CloseCallBack. The deactivation and
            // Close wait in CloseAction until OnTriggerCloseAction runs it.
            CloseAction = () =>
            {
                if (picCloseMask_ != null)
                    picCloseMask_.gameObject.SetActive(false);
                gameObject.SetActive(isShow);
                Close();
            };
            AnimationPlayTools.OnPlayClose(()=>{
                CloseCallBack?.Invoke();
            });
        }
    }

    /// <summary>
    /// Walks the whole hierarchy depth-first, parent before children, recording each transform
    /// under its name.
    /// </summary>
    protected void CheckObjDic(Transform tran)
    {
        objDic[tran.name] = tran;
        int count = tran.childCount;
        if (count == 0)
            return;
        for (int i = 0; i < count; i++)
        {
            CheckObjDic(tran.GetChild(i));
        }
    }

    /// <summary>
    /// Gathers fields through GameTool.GetAllFieldInfo and assigns each UIItem-marked one by child
    /// name; a missing name assigns null. An exception is logged, not rethrown, so InitView carries
    /// on, but any fields after the failing one stay unset.
    /// </summary>
    protected void CheckUIItem()
    {
        try
        {
            Type type = this.GetType();
            Dictionary<string, FieldInfo> dicFieldInfo = new Dictionary<string, FieldInfo>();
            GameTool.GetAllFieldInfo(type, dicFieldInfo);
            foreach (KeyValuePair<string, FieldInfo> k in dicFieldInfo)
            {
                UIItemAttribute _attrTemp = Attribute.GetCustomAttribute(k.Value, typeof(UIItemAttribute)) as UIItemAttribute;
                if (_attrTemp != null)
                {
                    Component component = GetChildElement(_attrTemp.ItemName, k.Value.FieldType);

                    k.Value.SetValue(this, component);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// Returns null when no descendant has that name, as well as when the named object lacks a T
    /// component.
    /// </summary>
    public T GetChildElement<T>(string cName) where T : Component
    {
        if (!objDic.ContainsKey(cName))
            return null;
        return objDic[cName].GetComponent<T>();
    }
    protected Component GetChildElement(string cName, Type _type)
    {
        if (!objDic.ContainsKey(cName))
            return null;
        return objDic[cName].GetComponent(_type);
    }

    /// <summary>
    /// Does nothing without AnimationPlayTools. Otherwise the mask stays up until OnPlayOpen calls
    /// back; then the caller's action runs, followed by OpenAnimationCallBack.
    /// </summary>
    public void OnPlayOpenAnimation(Action action = null)
    {
        if (this.AnimationPlayTools != null)
        {
            if (picCloseMask_ != null)
                picCloseMask_.gameObject.SetActive(true);
            Action _action = () =>
            {
                if (picCloseMask_ != null)
                    picCloseMask_.gameObject.SetActive(false);
                action?.Invoke();
                OpenAnimationCallBack();
            };
            this.AnimationPlayTools.OnPlayOpen(_action);
        }
    }
    
    /// <summary>
    /// Runs the action stored in CloseAction by the latest Show(false), if one was stored.
    /// </summary>
    public void OnTriggerCloseAction(Action action = null)
    {
        CloseAction?.Invoke();
    }
}
