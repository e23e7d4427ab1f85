/*
 * Animated button whose press runs no action beyond the base animation and sounds.
 */
using UnityEngine;

public class AnimatedAmuletButton : AnimatedButton
{
    protected override void OnPressed()
    {
    }
}
