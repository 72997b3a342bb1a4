using System;
using UnityEngine;


namespace UnityStandardAssets.Effects
{
    public class SmokeParticles : MonoBehaviour
    {
        /// <summary>
        /// Must hold at least one clip; the integer Random.Range excludes its upper bound, so every
        /// index is valid.
        /// </summary>
        public AudioClip[] extinguishSounds;    // A selection of sounds that can be played as the fire goes out


        // Use this for initialization
        private void Start ()
        {
            // start a sound playing from the selection of sounds.
            GetComponent<AudioSource>().clip = extinguishSounds[UnityEngine.Random.Range (0, extinguishSounds.Length)];
            GetComponent<AudioSource>().Play();
        }
    }
}
