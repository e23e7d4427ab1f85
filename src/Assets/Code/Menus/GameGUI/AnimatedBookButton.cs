/*
 * Animated button that flips whether the book is open on each press.
 */
using UnityEngine;

public class AnimatedBookButton : AnimatedButton
{
    protected override void OnPressed()
    {
		Book.Open = !Book.Open;
    }
}
