/*
 * Builds the notice page address from the current localization language and opens it in a web
 * view. The "Us" language selects the second host and every other language the first. The page is
 * chosen separately, so "Jp" gives the first host with the Japanese page, and any unlisted
 * language gets the US page.
 */
using System;
using Network;
using DorroNo;

/// <summary>
/// UGUI 웹뷰 공지 화면 팝업.
/// </summary>
public class UGUIWebNotice
{
    #region public methods
    public static string Url
    {
        get
        {
            string url = "https://notice-kr.example/notice/";
            if (Localization.language == "Us")
                url = "https://notice-us.example/notice/";
            switch(Localization.language)
            {
                case "Kr":
                    url += "index-kr.html";
                    break;
                case "Jp":
                    url += "index-jp.html";
                    break;
                default:
                    url += "index-us.html";
                    break;
            }
            return url;
        }
    }

    public static void Show(Action closedListener = null)
    {
        WebView.Open(Url, closedListener);
    }
    #endregion public methods
}
