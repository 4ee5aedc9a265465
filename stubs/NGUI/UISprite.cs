// Stand-in for NGUI's UISprite (outside code no registry serves): a widget naming a sprite of an atlas; nothing is drawn.
public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;

    public void MakePixelPerfect() { }
}
