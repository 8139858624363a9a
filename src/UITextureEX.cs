/*
 * Extends UITexture with an ObjectType enum listing Default, Grayscale, Alpha and MAX.
 */
using UnityEngine;
public class UITextureEX : UITexture {
    public enum ObjectType
    {
            Default = 0,
                Grayscale = 1,
                Alpha = 2,
                MAX = 3
    }
}
