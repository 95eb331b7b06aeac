/*
 * Produces a terrain height offset for a point by summing Perlin noise layers grouped into biomes,
 * each biome's layers weighted by that biome's own Perlin mask.
 */
using System.Collections.Generic;
using UnityEngine;

public class randomNoiseScript : MonoBehaviour {
    public string SSeed;
    public float FSeed;    
    public float MHeight;  
    public float MXScale;
    public float MYScale;
    public List<Biome> Biomes;

    void Start() {
        GameObject DataFromMenu = GameObject.Find("DataFromMenu");
        if (DataFromMenu != null) {
            DataFromMenu.GetComponent<DataFromMenuScript>();
        }
    }

    [System.Serializable]
    public class Noise {
        public float NHeight;
        public float NXScale;
        public float NYScale;
    }

    [System.Serializable]
    public class Biome {
        public float BMinHeight; 
        public float BXScale;
        public float BYScale;                 
        public List<Noise> Noises;
    }

    /// <summary>
    /// The sample point is (x, y) shifted by pV's x and z; frequencies are MXScale/BXScale and
    /// MYScale/BYScale, so larger biome or noise scales stretch the pattern.
    /// </summary>
    public float Randomize(float x, float y, Vector3 pV) {
        Vector2 pos = new Vector2(x, y) + new Vector2(pV.x, pV.z);
        float sum = 0;
        for (int i=0;i<Biomes.Count;i++) {
            float bx = FSeed * (i + 1);
            float by = FSeed * (i + 1);

            float height = Mathf.PerlinNoise(bx + pos.x * (1 / Biomes[i].BXScale * MXScale), by + pos.y * (1 / Biomes[i].BYScale * MYScale));
            // The mask is 0 at or below BMinHeight and rises to 1: BMinHeight 0.4 and noise 0.7
            // give 0.5.
            height = Mathf.InverseLerp(Biomes[i].BMinHeight, 1, height);

            for (int o=0;o<Biomes[i].Noises.Count;o++) {
                float x1 = FSeed * (o + 1);
                float y1 = FSeed * (o + 1);
                // Each layer is centred on zero by subtracting 0.5, so sums can go negative.
                sum += (Mathf.PerlinNoise(x1 + pos.x * (1 / Biomes[i].Noises[o].NXScale * MXScale), y1 + pos.y * (1 / Biomes[i].Noises[o].NYScale * MYScale)) - 0.5f) * Biomes[i].Noises[o].NHeight * height;
            }
        }
        return sum * MHeight;
    }

}
