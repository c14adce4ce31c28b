/*
 * On press, converts the last UI event's screen position to world space through the main camera
 * and sends game event 5801 with it as FxPos. Releases, and presses with no main camera, send
 * nothing.
 */
using UnityEngine;

using DorroNo;
using Button = UnityEngine.UI.Button;

/// <summary>
/// UIFxButton
/// 按键加上了特效
/// </summary>
public class UIFxButton : XBehaviour
{
    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            if (Camera.main == null)
            {
                return;
            }
            var fxPos = Camera.main.ScreenToWorldPoint(UICamera.lastEventPosition);
            var eventId = 5801;
            var args    = new GameEventArgs();
            args.Add("FxPos", fxPos);
            SendEvent(eventId, args);
        }
    }
}
