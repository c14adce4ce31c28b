// Stand-in for UniWebView (global UniWebView component): nothing is fetched or drawn; Load records the
// url in the view's history and reports the page finished on a later frame (200 for a well-formed url,
// 400 otherwise); the back key goes back in that history, or asks OnShouldClose and then hides the view.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate bool ShouldCloseDelegate(UniWebView webView);

    public event PageFinishedDelegate OnPageFinished;
    public event ShouldCloseDelegate OnShouldClose;

    private readonly List<string> m_history = new List<string>();
    private int m_current = -1;
    private bool m_shown;

    public bool CanGoBack
    {
        get { return m_current > 0; }
    }

    public bool CanGoForward
    {
        get { return m_current < m_history.Count - 1; }
    }

    public void Load(string url)
    {
        // A new page drops the pages one could go forward to.
        m_history.RemoveRange(m_current + 1, m_history.Count - m_current - 1);
        m_history.Add(url);
        m_current = m_history.Count - 1;
        StartCoroutine(FinishPage(url));
    }

    public void Show()
    {
        m_shown = true;
    }

    // Nothing is drawn, so there are no scroll bars to show or hide.
    public void SetHorizontalScrollBarEnabled(bool enabled)
    {
    }

    public void SetVerticalScrollBarEnabled(bool enabled)
    {
    }

    private IEnumerator FinishPage(string url)
    {
        yield return null;
        Uri uri;
        var wellFormed = Uri.TryCreate(url, UriKind.Absolute, out uri)
            && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeFile);
        if (OnPageFinished != null) OnPageFinished(this, wellFormed ? 200 : 400, url);
    }

    private void Update()
    {
        if (!m_shown || !Input.GetKeyDown(KeyCode.Escape)) return;

        if (CanGoBack)
        {
            m_current--;
            StartCoroutine(FinishPage(m_history[m_current]));
        }
        else if (OnShouldClose == null || OnShouldClose(this))
        {
            m_shown = false;
        }
    }
}
