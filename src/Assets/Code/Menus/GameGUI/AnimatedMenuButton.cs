/*
 * Animated button that starts the in-game menu from SystemGUI when pressed.
 */
using UnityEngine;

public class AnimatedMenuButton : AnimatedButton
{
    protected override void OnPressed()
    {
        SystemGUI.StartInGameMenu();
    }
}
