/*
 * Shows FeverFx while a fever runs and hides it when it ends, driven by the FeverBegan and
 * FeverEnded events; a missing FeverFx is ignored.
 */
using UnityEngine;
using DorroNo;

public class GameFxManager : XBehaviour
{
    public GameObject FeverFx;

    protected override void OnInit()
    {
        AddEventListener((int)CommonEvents.FeverBegan, (s, e) =>
        {
            if (FeverFx != null)
            {
                FeverFx.SetActive(true);
            }
        });
        AddEventListener((int)CommonEvents.FeverEnded, (s, e) =>
        {
            if (FeverFx != null)
            {
                FeverFx.SetActive(false);
            }
        });
    }
}
