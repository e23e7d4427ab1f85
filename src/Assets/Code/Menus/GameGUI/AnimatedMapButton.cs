/*
 * Animated button whose press runs no action beyond the base animation and sounds.
 */
using UnityEngine;

public class AnimatedMapButton : AnimatedButton
{
    protected override void OnPressed()
    {
    }
}
