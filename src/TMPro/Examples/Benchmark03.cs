/*
 * Spawns NumberOfNPC yellow "@" text objects, all stacked at the world origin, when the scene
 * starts; SpawnType 0 builds them with TextMeshPro, any other value with the legacy TextMesh and
 * TheFont.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        /// <summary>
        /// Zero selects TextMeshPro; every other value selects TextMesh.
        /// </summary>
        public int SpawnType = 0;
        public int NumberOfNPC = 12;
        public Font TheFont;


        void Awake()
        {
        }
        // Use this for initialization
        void Start()
        {
            // A zero or negative count spawns nothing.
            for (int i = 0; i < NumberOfNPC; i++)
            {
                // Spawn Blocks
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // TextMesh draws with its Renderer's material, so it is set from TheFont to
                    // match the font assigned next; TheFont must be set whenever SpawnType is not
                    // 0.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }
    }
}
