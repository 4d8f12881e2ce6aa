// Stand-in for the Anima2D plug-in's sprite meshes (Anima2D.SpriteMesh, SpriteMeshInstance): a plain
// stand-in, not the real plug-in. A mesh is a named asset; an instance holds the mesh it draws.
using UnityEngine;

namespace Anima2D
{
    public class SpriteMesh : Object
    {
        public SpriteMesh(string name)
        {
            this.name = name;
        }
    }

    public class SpriteMeshInstance : MonoBehaviour
    {
        public SpriteMesh spriteMesh;
    }
}
