// Stand-in for NGUI's UILabel (outside code no registry serves): a widget holding its text.
public class UILabel : UIWidget
{
    public string text = "";
}
