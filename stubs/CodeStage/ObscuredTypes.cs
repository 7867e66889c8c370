// Stands in for CodeStage Anti-Cheat Toolkit's ObscuredInt and ObscuredString: the value is kept
// XORed with a random key and converts to and from the plain type implicitly.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Unlike the toolkit's ObscuredInt, which can report memory tampering to
    /// ObscuredCheatingDetector, this stub only XORs the value and detects nothing.
    /// </summary>
    public struct ObscuredInt
    {
        private int _key;
        private int _hidden;

        public static implicit operator ObscuredInt(int value)
        {
            int key = Random.Shared.Next();
            return new ObscuredInt { _key = key, _hidden = value ^ key };
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value._hidden ^ value._key;
        }

        public override string ToString()
        {
            return ((int)this).ToString();
        }
    }

    public sealed class ObscuredString
    {
        private readonly char _key;
        private readonly char[] _hidden;

        private ObscuredString(string value)
        {
            _key = (char)Random.Shared.Next(1, char.MaxValue);
            _hidden = value.ToCharArray();
            for (int i = 0; i < _hidden.Length; i++)
                _hidden[i] ^= _key;
        }

        public static implicit operator ObscuredString(string value)
        {
            return value == null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString value)
        {
            return value?.ToString();
        }

        public override string ToString()
        {
            var plain = new char[_hidden.Length];
            for (int i = 0; i < plain.Length; i++)
                plain[i] = (char)(_hidden[i] ^ _key);
            return new string(plain);
        }
    }
}
