using System.Collections.Generic;
using UnityEngine;

namespace CodeUtils.Utilities
{
    /// <summary>
    /// List helpers drawing from UnityEngine.Random, so a seed repeats a run.
    /// </summary>
    public static class ListExtensions
    {
        public static T PickRandom<T>(this List<T> list)
        {
            return list[Random.Range(0, list.Count)];
        }

        // Fisher-Yates, in place.
        public static void Shuffle<T>(this List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                (list[i], list[j]) = (list[j], list[i]);
            }
        }
    }
}
