// The host's part: the shop panels of the "main" scene (weapon and robot shops, purchases, coins,
// item detail), as the scene file would create them.
using UnityEngine;
using static Example.Prefabs;

namespace Example
{
    public static class ShopScene
    {
        public static void Build(Transform canvas)
        {
        }
    }
}
