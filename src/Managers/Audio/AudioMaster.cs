namespace Managers.Audio
    {
    /// <summary>
    /// A master volume shared by the channels that point at it. Its value is saved under prefKey.
    /// </summary>
    [System.Serializable]
    public class AudioMaster
        {
        public string masterName;
        public string prefKey;
        public float defaultVolume;

        public AudioMaster(string name, string prefKey, float defaultVolume)
            {
            masterName = name;
            this.prefKey = prefKey;
            this.defaultVolume = defaultVolume;
            }
        }
    }
