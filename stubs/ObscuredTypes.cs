// Stand-in for the Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): values kept encoded in PlayerPrefs instead of encrypted.
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);

        public static int GetInt(string key) => int.TryParse(GetString(key), out var value) ? value : 0;

        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static string GetString(string key) => Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString(key)));

        /// <summary>
        /// The key name goes into PlayerPrefs unchanged in this stub, whereas the Anti-Cheat
        /// Toolkit encrypts key names as well, so the entries it writes differ from these.
        /// </summary>
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, Convert.ToBase64String(Encoding.UTF8.GetBytes(value)));

        public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(key);
    }

    public struct ObscuredInt
    {
        /// <summary>
        /// This stub holds the int as is, unlike the toolkit's ObscuredInt, which keeps the value
        /// encrypted in memory with a key.
        /// </summary>
        int value;

        public static implicit operator ObscuredInt(int value) => new ObscuredInt { value = value };

        public static implicit operator int(ObscuredInt obscured) => obscured.value;
    }
}
