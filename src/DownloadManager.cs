/*
 * Fetches a URL as text on a coroutine started through TaskManager, and reports either success
 * with the body or failure with an empty string.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

public class DownloadManager : SingleBase<DownloadManager>
{
    public void GetAddressJson(string url, Action<bool, string> downloadCallBack, Action<float> progressEvent = null)
    {
        TaskManager.CreateTask(YieldGetAddressJson(url, downloadCallBack, progressEvent), true);
    }

    IEnumerator YieldGetAddressJson(string url, Action<bool, string> downloadCallBack, Action<float> progressEvent = null)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            // Requests longer than 2 seconds are aborted and reported as failures.
            www.timeout = 2;
            yield return www.SendWebRequest();

            // Any error reports (false, ""). Callers cannot tell a timeout from an HTTP error.
            if (www.error != null || www.isNetworkError || www.isHttpError)
            {
                downloadCallBack?.Invoke(false, "");
            }
            else
            {
                downloadCallBack?.Invoke(true, www.downloadHandler.text);
            }
        }
    }
}
