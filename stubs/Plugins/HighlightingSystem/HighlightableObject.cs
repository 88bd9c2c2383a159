// Stand-in for the highlighting plug-in's HighlightableObject: a component with no members called; nothing is drawn.
using UnityEngine;

public class HighlightableObject : MonoBehaviour
{
}
