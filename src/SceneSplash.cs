/*
 * Plays a splash when the scene is entered: an optional publisher logo shows for a second and
 * fades out, then the company logo slides in from the right, pauses, slides out left, and
 * GameTitle loads.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using DorroNo;

public class SceneSplash : XScene {
    public UITexture publisherLogo;
    public UITexture companyLogo;

    #region XScene Members
    protected override void OnCreateScene() {
        // Starts the company logo at x 700 so the later move to 0 slides it in from the right.
        companyLogo.transform.localPosition = new Vector3(700f, 0);
    }

    protected override void OnDestroyScene() {
    }

    IEnumerator SplashAsync() {
        // Publisher Logo
        if (publisherLogo != null) {
            yield return new WaitForSeconds(1f);
            yield return publisherLogo.FadeOut(0.5f, Ease.Linear).WaitForCompletion();
        }

        // Company Logo
        Camera.main.backgroundColor = Color.white;
        yield return companyLogo.transform
            .DOLocalMoveX(0f, 0.5f)
            .SetEase(Ease.OutExpo)
            .WaitForCompletion();

        // SetDelay holds the logo centred for one second before its half-second exit to -700.
        yield return companyLogo.transform
            .DOLocalMoveX(-700f, 0.5f)
            .SetDelay(1f)
            .SetEase(Ease.InExpo)
            .WaitForCompletion();

        ChangeScene("GameTitle", "FadeLoading");
    }

    protected override void OnEnterScene() {
        StartCoroutine(SplashAsync());
    }

    protected override void OnExitScene() {
    }
    #endregion
}
