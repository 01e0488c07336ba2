/*
 * Loading overlay Gui whose button presses are all ignored.
 */
using UnityEngine;

public class GuiIngameLoading : Gui {

    protected override void pressButton(GameObject pButton)
    {
    }
}
