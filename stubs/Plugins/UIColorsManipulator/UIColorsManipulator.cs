// Stand-in for the UIColorsManipulator UI script (tints a UI tree); it only holds its enabled state.
using UnityEngine;

public class UIColorsManipulator : MonoBehaviour
{
}
