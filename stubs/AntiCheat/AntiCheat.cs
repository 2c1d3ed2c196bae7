// Replacement for Anti-Cheat Toolkit: obscured int, bool and string keep their value XOR-encrypted with a key beside a plain check copy; reading a value whose two copies disagree calls the cheating detector back once.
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

        public override string ToString() { return ((int)this).ToString(); }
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

        public static implicit operator bool(ObscuredBool value)
        {
            bool plain = (value.hiddenValue ^ value.currentCryptoKey) != 0;
            if (plain != value.fakeValue) ObscuredCheatingDetector.Detected();
            return plain;
        }

        public override string ToString() { return ((bool)this).ToString(); }
    }

    public sealed class ObscuredString
    {
        static string cryptoKey = "4441";
        readonly string currentCryptoKey;
        string hiddenValue;
        string fakeValue;

        ObscuredString(string value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = Xor(value, cryptoKey);
            fakeValue = value;
        }

        static string Xor(string value, string key)
        {
            var chars = value.ToCharArray();
            for (int i = 0; i < chars.Length; i++) chars[i] = (char)(chars[i] ^ key[i % key.Length]);
            return new string(chars);
        }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }

        public static implicit operator string(ObscuredString value)
        {
            if (value is null) return null;
            string plain = Xor(value.hiddenValue, value.currentCryptoKey);
            if (plain != value.fakeValue) ObscuredCheatingDetector.Detected();
            return plain;
        }

        public override string ToString() { return this; }
    }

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
