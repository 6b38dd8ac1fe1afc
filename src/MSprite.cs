/// <summary>
/// Carries a sprite's height, alpha and scales, with alpha and both scales starting at 1.
/// </summary>
public class MSprite : MUIComponent
{
    public float height;
    public float alpha = 1;
    public float scaleX = 1;
    public float scaleY = 1;
}
