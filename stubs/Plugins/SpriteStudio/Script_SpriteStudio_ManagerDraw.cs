// Stand-in for SpriteStudio's draw manager (Script_SpriteStudio_ManagerDraw); nothing is drawn.
using UnityEngine;

public class Script_SpriteStudio_ManagerDraw : MonoBehaviour
{
}
