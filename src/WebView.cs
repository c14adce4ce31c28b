/*
 * A MonoBehaviour prefab that shows one UniWebView page at a time, with back and forward buttons
 * and a loading image. Open instantiates the "WebView" prefab and keeps its UniWebView in a static
 * field that blocks a second Open until the page closes. It loads and shows the URL, hides the
 * loading image when a page finishes, and destroys the view when the view asks to close. Input is
 * blocked while the component is enabled, and a timer polls the navigation state once a second.
 */
using UnityEngine;
using UnityEngine.UI;
using DorroNo;

public class WebView : MonoBehaviour {
    private static UniWebView mUniWebView;
    public Button buttonBack;
    public Button buttonForward;
    public Image imageLoading;

    private System.Action m_closedListener;

    public static void Open(string url, System.Action closedListener = null) {
        // Only one web view can exist at a time; a second Open is ignored with a warning.
        if (mUniWebView != null) {
            Log.Warning("웹뷰는 하나만 사용하자.");
            return;
        }
        var webView = ResourceManager.Instantiate<WebView> ("WebView");

        mUniWebView = webView.GetComponent<UniWebView> ();

        webView.SetClosedListener (closedListener);

        mUniWebView.SetHorizontalScrollBarEnabled (false);
        mUniWebView.SetVerticalScrollBarEnabled (true);
        mUniWebView.Load (url);
        mUniWebView.Show ();

        // The loading image is hidden on any finished page, whatever its status code.
        mUniWebView.OnPageFinished += (view, statusCode, _url) => {
            webView.imageLoading.SetActive (false);
        };

        // Clearing the static field lets Open work again; returning true lets the view close.
        mUniWebView.OnShouldClose += (view) => {
            Object.Destroy (mUniWebView.gameObject);
            mUniWebView = null;
            return true;
        };

    }

    public void SetClosedListener(System.Action closedListener) {
        m_closedListener = closedListener;
    }

    protected void Start() {
        buttonBack.interactable = false;
        buttonForward.interactable = false;
        buttonBack.SetActive(false);
        buttonForward.SetActive (false);
            
        // Invoked by name, so renaming UpdateNavigationState stops the polling without a compile
        // error.
        InvokeRepeating ("UpdateNavigationState", 1f, 1f);
    }

    protected void OnEnable() {
        InputBlock.On (this);
    }

    protected void OnDisable() {
        InputBlock.Off (this);
    }

    private void UpdateNavigationState() {
        if (mUniWebView != null) {
            buttonBack.interactable = mUniWebView.CanGoBack;
            buttonForward.interactable = mUniWebView.CanGoForward;
        }

        // Both buttons are shown together when either direction is available and hidden together
        // otherwise; interactable marks which one works.
        if (buttonBack.interactable || buttonForward.interactable) {
            buttonBack.SetActive (true);
            buttonForward.SetActive (true);
        } else {
            buttonBack.SetActive (false);
            buttonForward.SetActive (false);
        }
    }

    /// <summary>
    /// The closed listener fires before the view is destroyed and the static field is cleared.
    /// </summary>
    public void Close() {
        if (m_closedListener != null){
            m_closedListener();
        }

        if (mUniWebView != null) {
            Object.Destroy (mUniWebView.gameObject);
            mUniWebView = null;
        }
    }
}
