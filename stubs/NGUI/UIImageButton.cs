// Small replacement for NGUI 2's UIImageButton: the game only finds it and its child UILabel.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
}
