using System;
using UnityEngine;

/// <summary>
/// Downloads a theme package and hands its bytes on before DownloadAsset returns.
/// </summary>
public class DownloadFileHandler
{
    private static readonly string TAG = "DownloadFileHandler";
    private static readonly DownloadFileHandler instance = new DownloadFileHandler();

    private DownloadFileHandler()
    {
    }

    public static DownloadFileHandler Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// A download whose length is not fileSize is logged and not handed on.
    /// </summary>
    public void DownloadAsset(string url, ulong fileSize, Action<byte[]> onDone)
    {
        try
        {
            var request = new BestHTTP.HTTPRequest(new Uri(url), BestHTTP.HTTPMethods.Get);

            request.Send();

            while (request.State < BestHTTP.HTTPRequestStates.Finished)
            {
                System.Threading.Thread.Sleep(100);
            }

            if (request.State != BestHTTP.HTTPRequestStates.Finished || !request.Response.IsSuccess)
            {
                DebugUtils.PrintLog(TAG, "DownloadAsset", $"Cannot download {url}: {request.State} {request.Response?.StatusCode}", DebugUtils.LogType.Error);
                return;
            }

            var data = request.Response.Data;
            if ((ulong)data.Length != fileSize)
            {
                DebugUtils.PrintLog(TAG, "DownloadAsset", $"{url} is {data.Length} bytes, expected {fileSize}.", DebugUtils.LogType.Error);
                return;
            }

            DebugUtils.PrintLog(TAG, "DownloadAsset", $"Downloaded {url}", DebugUtils.LogType.Normal);
            onDone(data);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }
}
