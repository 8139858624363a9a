/*
 * Holds transition settings edited in the inspector: direction, repeat pattern, duration, curve,
 * mask texture and colours. OnEnable and StartEffect have empty bodies, so enabling the component
 * or calling StartEffect does not read typeList_ or change anything.
 */
using UnityEngine;
using System;

public class TransitionEffect : MonoBehaviour {
    public enum DirectionType
    {
        Horizontal,
        Vertical,
        Diagonal
    }

    public enum RepeatTexType
    {
        None,
        LeftToRight,
        LeftToRightInverse,
        RightToLeft,
        RightToLeftInverse,
        TopToBot,
        TopToBotInverse,
        BotToTop,
        BotToTopInverse,
        LeftTopToRightBot,
        LeftTopToRightBotInverse
    }

    [Serializable]
    public struct TransitionElement
    {
        public DirectionType directionalType;
        public RepeatTexType repeatTex;
        public float duration;
        public AnimationCurve aniCurve;
        public Texture maskTexture;
        public Color patternColor;
        public Color shaderParam;
        /// <summary>
        /// Hidden in the inspector but, as public fields of a Serializable struct, still saved.
        /// </summary>
        [HideInInspector]
        public bool enable;
        [HideInInspector]
        public bool showProperites;

        /// <summary>
        /// Copies every field; aniCurve and maskTexture are references, so both structs then share
        /// the same curve and texture objects.
        /// </summary>
        public void CopyData(TransitionElement o)
        {
            directionalType = o.directionalType;
            repeatTex = o.repeatTex;
            duration = o.duration;
            aniCurve = o.aniCurve;
            maskTexture = o.maskTexture;
            patternColor = o.patternColor;
            shaderParam = o.shaderParam;
            enable = o.enable;
            showProperites = o.showProperites;
        }
    }
    
    /// <summary>
    /// Starts with a single default element.
    /// </summary>
    public TransitionElement[] typeList_ = new TransitionElement[1];
    
    void OnEnable()
    {
    }
    
    public void StartEffect(int startIndex, bool allProcess=true, bool keepTransition=false)
    {
    }
}
