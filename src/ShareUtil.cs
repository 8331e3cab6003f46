/*
 * Opens the share UI with a description and, in the same call, starts a coroutine that saves a
 * full-screen PNG capture to the capture path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 分享util
/// </summary>
public class ShareUtil
{
    public ShareUtil()
    {
    }

    public void ShowShare(MonoBehaviour obj, String strDesc)
    {
        obj.StartCoroutine(CaptureScreen());
        UIMgr.GetInstence().ShowUIEx(PathConfig.ShareUIPath, Game.UICameraTransform.gameObject, strDesc);
    }

    IEnumerator CaptureScreen()
    {
        // Waiting for the end of the frame lets ReadPixels copy a fully rendered frame; any older
        // capture file is replaced.
        yield return new WaitForEndOfFrame();
        String strPath = GameConfig.ApplicationDataPath + PathConfig.CapturePath;
        if (File.Exists(strPath))
        {
            File.Delete(strPath);
        }
        Texture2D texture = new Texture2D(Screen.width,Screen.height,TextureFormat.RGB24,true);
        Rect rect = new Rect(0,0,Screen.width,Screen.height);
        texture.ReadPixels(rect,0,0,false);
        texture.Apply();
        File.WriteAllBytes(strPath, texture.EncodeToPNG());
        Debug.Log("CaptureScreen Succeed");
    }

}
