/*
 * Shows a screen with one button; pressing it closes the screen, and if a GuiCarSelection exists,
 * the Google Plus button is shown.
 */
using UnityEngine;

public class GuiThanks : Gui
{
    [SerializeField]
    private GameObject _button;

	/// <summary>
	/// Presses on objects other than _button are ignored.
	/// </summary>
	protected override void pressButton (GameObject pButton) {
        if (pButton == _button)
        {
            this.Close();

            GuiCarSelection guiCarSelection = FindObjectOfType<GuiCarSelection>();
            if (guiCarSelection != null)
            {
                Configuration.Instance.ShowGooglePlusButton();
            }
        }
	}
}
