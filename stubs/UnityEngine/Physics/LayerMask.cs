// Stand-in for UnityEngine's LayerMask (plain): a 32-bit layer mask, and the project's layer names. TG_GROUND (the
// ground, also searched by the tower camera as raw layer 27) and TG_SPAWN (the menu's spawn buttons, raw layer 9)
// are this project's layers; 0-5 are Unity's built-in ones.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        static readonly string[] s_Names = Names();

        static string[] Names()
        {
            string[] n = new string[32];
            for (int i = 0; i < 32; i++) n[i] = "";
            n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
            n[9] = "TG_SPAWN"; n[27] = "TG_GROUND";
            return n;
        }

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(s_Names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            if (layerNames != null)
                foreach (string n in layerNames)
                {
                    int l = NameToLayer(n);
                    if (l >= 0) mask |= 1 << l;
                }
            return mask;
        }
    }
}
