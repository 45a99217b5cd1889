/*
 * Loads, caches and shows UI views under a root transform and camera that are set from outside.
 * Views are keyed by type name, or by a given view name, in dicView, so Open reuses the single
 * instance that LoadView created for a type. listView records every view LoadView creates, for
 * sorting-order queries and CloseAllView. UIRoot and UiCamera should be set before the first load,
 * because LoadView parents new views under UIRoot and points their Canvas at the UI camera.
 * Closing a view only hides it; it stays in both caches.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// ui管理器
/// </summary>
public class UIManager : SingleBase<UIManager>
{
    /// <summary>
    /// ui根节点
    /// </summary>
    Transform uiRoot;
    /// <summary>
    /// UiRoot 获取
    /// </summary>
    public Transform UIRoot
    {
        get { return uiRoot; }
    }

    /// <summary>
    /// ui摄像机
    /// </summary>
    Camera uiCamera;
    /// <summary>
    /// Ui摄像机获取
    /// </summary>
    public Camera UiCamera { get => uiCamera;}

    /// <summary>
    /// Keys come from typeof(T).ToString(), which includes any namespace, or from names passed to
    /// GetView(string). A view cached under one form is not found by a lookup using the other form.
    /// </summary>
    private Dictionary<string, UIBase> dicView = new Dictionary<string, UIBase>(); //已开启的界面
    private List<UIBase> listView = new List<UIBase>();
    private int baseOrder;
    /// <summary>
    /// 设置uiRoot根节点
    /// </summary>
    /// <param name="root"></param>
    public void SetUIRoot(Transform root)
    {
        uiRoot = root;
    } 
    /// <summary>
    /// 设置uiCamera
    /// </summary>
    /// <param name="camera">摄像机组件</param>
    public void SetUICamera(Camera camera){
        uiCamera = camera;
    }
    /// <summary>
    /// 打开界面
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public async Task<T> Open<T>(params object[] values) where T : UIBase
    {
        var view = GetView<T>();
        if (view == null)
        {
            // PopupBoxRoot is parented under GameManager.Instance.PopupRoot instead of UIRoot, so
            // popups live in their own branch of the hierarchy.
            if (typeof(T) == typeof(PopupBoxRoot))
            {
                view = await LoadView<T>(GameManager.Instance.PopupRoot);
            }
            else
            {
                view = await LoadView<T>();
            }
        }
        // Show(true) runs on every call, including for a view that is already visible, so Open
        // runs again with the new values.
        view.Show(true, values);
        // Every view except UIMainView moves to the last sibling position, which draws it after
        // its siblings.
        if (!(view is UIMainView))
        {
            view.transform.SetAsLastSibling();
        }
        return view;
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public void Close<T>(Action CallBack = null) where T : UIBase
    {
        T view = GetView<T>();
        if (view == null)
        {
            return;
        }
        // CloseCallBack is replaced on each Close, so a call without a callback also clears any
        // earlier one.
        view.CloseCallBack = CallBack;
        view.Show(false);
    }
    
    /// <summary>
    /// 获取界面
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T GetView<T>() where T : UIBase
    {
        var viewName = typeof(T).ToString();
        if (dicView.ContainsKey(viewName))
            return dicView[viewName] as T;
        return null;
    }
    
    /// <summary>
    /// 获取界面
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public async Task<UIBase> GetView(string viewName)
    {
        // On a miss this instantiates the prefab from ResourcesManager.GetViewTran and caches it
        // in dicView only. Such views are not in listView, so GetMaxOrder and CloseAllView don't
        // see them, and their Canvas camera is not set here.
        UIBase view = null;

        if (!dicView.TryGetValue(viewName,out view))
        {
            
            view = GameObject.Instantiate(await ResourcesManager.GetViewTran(viewName)).GetComponent<UIBase>();

            view.transform.SetParent(UIRoot);

            view.transform.localScale = Vector3.one;

            view.transform.localPosition = Vector3.zero;

            RectTransform rect = view.GetComponent<RectTransform>();

            rect.localPosition = Vector3.zero;

            // A RectTransform's size is its anchor span plus sizeDelta, so zero makes the view
            // exactly cover the area its anchors mark out in the parent.
            rect.sizeDelta = Vector2.zero;
            dicView[viewName] = view;
        }


        return view;
    }

    /// <summary>
    /// Looks up only; returns null for a name that hasn't been loaded instead of loading it.
    /// </summary>
    public UIBase GetViewInstance(string viewName){
        UIBase view = null;
        dicView.TryGetValue(viewName,out view);
        return view;
    }
    /// <summary>
    /// 加载界面资源
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public async Task<T> LoadView<T>(Transform parent = null,bool isZero = true) where T : UIBase
    {
        string viewName = typeof(T).ToString();
        T view = null;
        try
        {
            // Any load or instantiate failure is rethrown with the view type name added, and the
            // original exception text appended.
            view = GameObject.Instantiate(await ResourcesManager.GetView<T>());
        }
        catch (Exception e)
        {
            throw new Exception("找不到资源文件错误！！！资源名：" + typeof(T).ToString() + e.ToString());
        }
        if( view.Canvas != null ) {
            view.Canvas.worldCamera = UiCamera;
        }

        if(parent ==null){
            view.transform.SetParent(UIRoot);
        }else{
            view.transform.SetParent(parent);
        }
        
        view.transform.localScale = Vector3.one;
        view.transform.localPosition = Vector3.zero;

        RectTransform rect = view.GetComponent<RectTransform>();

        rect.localPosition = Vector3.zero;
        // isZero false keeps the prefab's own sizeDelta; PopupBoxTipUI is loaded this way.
        if (isZero)
        {
            rect.sizeDelta = Vector2.zero;
        }

        // dicView keeps only the newest instance of a type, but listView appends every load, so
        // loading a type twice leaves both instances in listView.
        dicView[viewName] = view;
        listView.Add(view);



        return view;
    }

    /// <summary>
    /// 获取最高层级的界面
    /// </summary>
    /// <param name="view"></param>
    /// <returns></returns>
    private int GetMaxOrder(out UIBase view)
    {
        // Only active views that have a Canvas count, and only if their sortingOrder is strictly
        // above baseOrder. For example, active orders 5 and 12 give 12 and that view. If none
        // qualify, the result is baseOrder with view null.
        int maxOrder = baseOrder;
        view = null;
        for (int i = 0; i < listView.Count; i++)
        {
            if (listView[i].Canvas != null && 
            listView[i].gameObject.activeSelf && 
            listView[i].Canvas.sortingOrder > maxOrder)
            {
                maxOrder = listView[i].Canvas.sortingOrder;
                view = listView[i];
            }
        }
        return maxOrder;
    }

    /// <summary>
    /// 关闭除了排除界面以外的所有界面
    /// </summary>
    /// <param name="exceptView"></param>
    public void CloseAllView(params UIBase [] exceptView)
    {
        // Exclusion compares types, so any instance whose type matches an excepted view's type is
        // spared. Closed views go through Show(false), so animated closes finish later.
        bool isClose = true;
        for (int i = 0; i < listView.Count; i++)
        {
            isClose = true;
            for (int j = 0; j < exceptView.Length; j++)
            {
                if (listView[i].GetType() == exceptView[j].GetType())
                {
                    isClose = false;
                    break;
                }
            }
            if (isClose)
            {
                listView[i].Show(false);
            }
        }
    }
}
