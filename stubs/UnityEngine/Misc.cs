// Stand-in for Unity's engine: textures, audio, animator, legacy particles, Analytics and the UI namespace.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool isPlaying;
        public void Play() { isPlaying = true; }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        public float length = 1f;
        float since;
        void OnEnable() => since = Time.time;
        /// <summary>
        /// Here layerIndex is ignored, and normalizedTime is the seconds since OnEnable divided by
        /// the fixed length, so it keeps growing past 1. Unity reports the current state's actual
        /// playback.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { normalizedTime = (Time.time - since) / length };
    }

    public class ParticleRenderer : Component
    {
        public int sortingOrder;
    }

    public class EllipsoidParticleEmitter : Component
    {
        public float maxEnergy = 3f;
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static readonly List<(string productId, decimal amount, string currency, string receipt, string signature)> transactions =
            new List<(string, decimal, string, string, string)>();

        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature) =>
            transactions.Add((productId, amount, currency, receiptPurchaseData, signature));
    }
}

namespace UnityEngine.UI
{
    class Namespace { }
}
