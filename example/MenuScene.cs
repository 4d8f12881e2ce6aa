// The host's part: the other panels of the "main" scene (reward slot, daily reward, settings,
// share, debug mode), as the scene file would create them.
using UnityEngine;
using static Example.Prefabs;

namespace Example
{
    public static class MenuScene
    {
        public static void Build(Transform canvas, GameObject rewardPanel)
        {
        }
    }
}
