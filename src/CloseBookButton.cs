/*
 * Closes the book when input presses down on this object.
 */
using UnityEngine;

[AddComponentMenu("GUI/Close Book Button")]
public class CloseBookButton : MonoBehaviour
{
    protected void OnInputDown()
    {
        Book.Open = false;
    }


}
