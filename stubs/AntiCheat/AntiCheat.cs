// Replacement for Anti-Cheat Toolkit: obscured int and bool keep their value XOR-encrypted with a key beside a plain check copy; reading an int whose two copies disagree calls the cheating detector back once; the obscured string is only declared.
using UnityEngine;
using UnityEngine.Events;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        static int cryptoKey = 444444;
        int currentCryptoKey;
        int hiddenValue;
        int fakeValue;

        ObscuredInt(int value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = value ^ cryptoKey;
            fakeValue = value;
        }

        /// <summary>The key for values made from now on.</summary>
        public static void SetNewCryptoKey(int newKey) { cryptoKey = newKey; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }

        public static implicit operator int(ObscuredInt value)
        {
            int plain = value.hiddenValue ^ value.currentCryptoKey;
            if (plain != value.fakeValue) ObscuredCheatingDetector.Detected();
            return plain;
        }
    }

    public struct ObscuredBool
    {
        static int cryptoKey = 215;
        int currentCryptoKey;
        int hiddenValue;
        bool fakeValue;

        ObscuredBool(bool value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = (value ? 1 : 0) ^ cryptoKey;
            fakeValue = value;
        }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
    }

    /// <summary>Only declared by the game, never read or set.</summary>
    public sealed class ObscuredString { }

    public static class ObscuredPrefs
    {
        public static string CryptoKey { get; set; } = "e806f6";
    }
}

namespace CodeStage.AntiCheat.Detectors
{
    public abstract class ActDetectorBase : MonoBehaviour { }

    public class ObscuredCheatingDetector : ActDetectorBase
    {
        static UnityAction onDetected;

        /// <summary>From now on, the first obscured value found altered calls the callback (once).</summary>
        public static void StartDetection(UnityAction callback) { onDetected = callback; }

        internal static void Detected()
        {
            var callback = onDetected;
            onDetected = null;
            callback?.Invoke();
        }
    }
}
