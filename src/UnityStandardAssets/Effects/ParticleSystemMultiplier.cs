using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class ParticleSystemMultiplier : MonoBehaviour
    {
        // a simple script to scale the size, speed and lifetime of a particle system

        public float multiplier = 1;


        private void Start()
        {
            var systems = gameObject.GetComponentsInChildren<ParticleSystem>();
            foreach (var system in systems)
            {
                system.startSize *= multiplier;
                system.startSpeed *= multiplier;
                // Lifetime grows only half as much as size and speed: a multiplier of 2 gives 1.5x
                // lifetime, and 0.5 gives 0.75x.
                system.startLifetime *= Mathf.Lerp(multiplier, 1, 0.5f);
                // Clear then Play restarts the system, so no particles emitted before scaling
                // remain.
                system.Clear();
                system.Play();
            }
        }
    }
}
