/*
 * Asset for one named sound; the asset's own name becomes the key that
 * AudioManager.PlayAudioClip(string) looks up.
 */
namespace Managers.Audio
    {
    using UnityEngine;

    [CreateAssetMenu()]
    public class AudioLibraryItem : BaseScriptableData
        {
        //***************************************************
        public AudioItem audioItem;
        //***************************************************

        public override ScriptableObject parentData
            {
            get
                {
                // Reports the shared AudioLibrary singleton as this item's parent data.
                return AudioLibrary.instance;
                }
            }

        }
    }
