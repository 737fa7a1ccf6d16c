// Stand-in for Unity's UI text: it holds the text.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text;
}
