/*
 * Singleton asset that lists every library entry AudioManager loads into its lookup by name.
 */
namespace Managers.Audio
    {
    using UnityEngine;

    public class AudioLibrary : SingletonScriptableObject<AudioLibrary>
        {
        //***************************************************
        public AudioLibraryItem[] library;
        //***************************************************



    }
    }
