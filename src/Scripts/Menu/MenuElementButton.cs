/*
 * When pressed, opens its Element through the manager, and leaves it alone if it is already open.
 */
using UnityEngine;

public class MenuElementButton : AnimatedButton
{
  public MenuElement Element;
  
  protected override void OnPressed()
  {
    if ( !MenuElementManager.IsElementOpen( Element ) )
    {
      MenuElementManager.ToggleElement( Element );
    }
  }
}
