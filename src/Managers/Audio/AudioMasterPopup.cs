namespace Managers.Audio
    {
    /// <summary>
    /// masterIndex is a position in AudioManagerData.masters.
    /// </summary>
    [System.Serializable]
    public struct AudioMasterPopup
        {
        public int masterIndex;
        }
    }
