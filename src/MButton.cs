/*
 * Relays the engine's mouse-down and mouse-up messages to onDown and onClick, passing the button
 * itself; an unset callback is skipped.
 */
using System;

public class MButton : MUIComponent
{
    public Action<MButton> onDown;
    public Action<MButton> onClick;
    void OnMouseDown()
    {
        if (onDown != null)
        {
            onDown(this);
        }
    }
    void OnMouseUp()
    {
        if (onClick != null)
        {
            onClick(this);
        }
    }
}
