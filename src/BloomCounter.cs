/*
 * Requests bloom for the current frame, once per Update while active.
 */
using UnityEngine;

public class BloomCounter : MonoBehaviour
{
    void Update()
    {
        BloomChecker.AddCount();
    }
}
