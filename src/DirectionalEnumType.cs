/*
 * Holds one inspector-set corner value from LeftTop to RightBottom, with Max ending the enum.
 */
using UnityEngine;

public class DirectionalEnumType : MonoBehaviour
{
    public enum DirectnalPosition
    {
        LeftTop = 0,
        RightTop,
        LeftBottom,
        RightBottom,
        Max
    };

    public DirectnalPosition currentDirection_;
}
