// Stand-in for the Unity player's scenes: the Main scene that Unity would load, and the boot object.
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;

public static class MainScene
{
    /// <summary>Registers "Main": the camera, the canvas roots and the GameManager with its loading view.</summary>
    public static void Register()
    {
        SceneManager.RegisterScene("Main", Build);
    }

    /// <summary>Creates the boot object, whose LoadScene loads "Main" as it wakes.</summary>
    public static void Boot()
    {
        new GameObject("LoadScene").AddComponent<LoadScene>();
    }

    private static void Build()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
        RectTransform uiRoot = Root("UIRoot", canvas.transform);
        RectTransform popupRoot = Root("PopupRoot", canvas.transform);
        RectTransform cutScenesRoot = Root("CutScenesRoot", canvas.transform);

        // GameManager wakes once its fields are set, as the scene's serialized object does.
        GameObject game = new GameObject("GameManager");
        game.SetActive(false);
        GameManager manager = game.AddComponent<GameManager>();
        manager.UIRoot = uiRoot;
        manager.PopupRoot = popupRoot;
        manager.CutScenesRoot = cutScenesRoot;
        GameObject loading = Addressables.LoadAssetAsync<GameObject>("Assets/ResourcesTemp/Pack/Prefab/UI/View/UILoadingView.prefab").WaitForCompletion();
        manager.UiLoadingView = Object.Instantiate(loading, uiRoot).GetComponent<UILoadingView>();
        game.SetActive(true);
    }

    private static RectTransform Root(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        RectTransform rect = go.AddComponent<RectTransform>();
        rect.SetParent(parent);
        return rect;
    }
}
