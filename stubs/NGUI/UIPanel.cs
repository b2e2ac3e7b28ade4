// Small replacement for NGUI 2's UIPanel: while disabled, the widgets below it are not drawn (UIWidget.isVisible).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
