// Stand-in placeholders for TextMesh Pro and Master Audio: the game only has `using` lines for their namespaces.
namespace TMPro
{
    /// <summary>TextMesh Pro's UI text; the game names only the namespace.</summary>
    public class TextMeshProUGUI : UnityEngine.UI.Text
    {
    }
}

namespace DarkTonic.MasterAudio
{
    /// <summary>Master Audio's main component; the game names only the namespace.</summary>
    public class MasterAudio : UnityEngine.MonoBehaviour
    {
    }
}
