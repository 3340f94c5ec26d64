// Stand-in for NGUI: a label keeps its text and a texture widget its material. Nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
}

public class UITexture : MonoBehaviour
{
    public Material material = new Material();
}
