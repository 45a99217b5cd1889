/*
 * Starts loading the Addressables scene keyed "Main" as soon as this component wakes.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    void Awake()
    {
        Addressables.LoadSceneAsync("Main");
    }
}
