// Stand-in for the Unity engine: LayerMask, a 32-bit set of layers, and the layer name table.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        // Layer names: Unity's built-in ones, plus any other name given a free slot (8..31) the first time
        // it is asked for, so the same name always gives the same number during a run.
        static readonly object gate = new object();
        static readonly string[] names = CreateNames();

        static string[] CreateNames()
        {
            var n = new string[32];
            n[0] = "Default";
            n[1] = "TransparentFX";
            n[2] = "Ignore Raycast";
            n[4] = "Water";
            n[5] = "UI";
            return n;
        }

        /// <summary>The layer number of a name (built-in or assigned on first use); -1 for an empty name or when all slots are taken.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (gate)
            {
                for (int i = 0; i < 32; i++)
                    if (names[i] == layerName) return i;
                for (int i = 8; i < 32; i++)
                {
                    if (names[i] == null)
                    {
                        names[i] = layerName;
                        return i;
                    }
                }
                return -1;
            }
        }

        /// <summary>The name of a layer number, or "" when it has none.</summary>
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer > 31) return "";
            lock (gate) return names[layer] ?? "";
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }

        public override string ToString() => m_Mask.ToString();
    }
}
