/*
 * A UIWindow that also records itself as SpriteUI's current solo window while it is open.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class UISoloWindow : UIWindow
{

    protected override void OpenUI()
    {
        if (open) return;

        base.OpenUI();
        SpriteUI.instance.CurrentSoloWindow = this;
    }


    protected override void CloseUI()
    {
        // This guard stops a close on an already closed window from clearing another window's
        // record.
        if (!open) return;

        base.CloseUI();
        SpriteUI.instance.CurrentSoloWindow = null;
    }

}
