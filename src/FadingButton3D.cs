/*
 * A fading item that sends OnButtonPressed on release while the GUI is interactive.
 */
using UnityEngine;

[AddComponentMenu("GUI/Fading Button 3D")]
public class FadingButton3D : FadingGUIItem
{    
    void OnInputUp()
    {
        if (GameGUIManager.Interactive)
        {
            SendMessage("OnButtonPressed");
        }
    }
}
