// The host's part: the blank placeholder art and the prefabs that the game's scripts load from
// Resources or instantiate, each with just the components and children the scripts look up or bind.
// Sizes are in world units and chosen so the game's own geometry works: a floor's stairs are 0.3 by
// 0.245 steps whose walkable slabs reach 3.9 to each side of the step.
using UnityEngine;
using UnityEngine.UI;
using Anima2D;

namespace Example
{
    /// <summary>
    /// Registers the sprites and prefabs that the game's scripts load by Resources path, building
    /// each prefab once through Engine.Asset from a builder lambda. Prefabs that others use but
    /// nobody loads by path (stair, floor tile, hit and fire effects, damage canvas, bullet) stay
    /// in locals and are wired into the fields of the prefabs that need them. That makes the build
    /// order matter: a referenced prefab is built before anything that uses it. Obj, Box and Label
    /// are the small builders shared with the scene code.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>
        /// These counts set how many numbered assets Register makes: 8 backgrounds with 6
        /// accessories each, weapons 1 to 7, skins 1 to 4 and bosses 1 to 40.
        /// </summary>
        public const int Backgrounds = 8;
        public const int Accessories = 6;
        public const int Weapons = 7;
        public const int Skins = 4;
        public const int Bosses = 40;

        public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            // worldPositionStays is false, so the new child keeps local values under its parent.
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        public static BoxCollider2D Box(GameObject go, float w, float h, bool trigger, float offsetY = 0)
        {
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(w, h);
            // offsetY shifts the box up. Callers pass half the height, which puts the box's bottom
            // at the object's origin.
            box.offset = new Vector2(0, offsetY);
            box.isTrigger = trigger;
            return box;
        }

        public static Text Label(string name, Transform parent, string text = "")
        {
            Text t = Obj(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>
        /// A null path builds the prefab without registering it in Resources. The caller keeps the
        /// returned object to wire elsewhere.
        /// </summary>
        static GameObject Prefab(string path, System.Func<GameObject> build)
        {
            GameObject go = Engine.Asset(build);
            if (path != null) Resources.Register(path, go);
            return go;
        }

        /// <summary>
        /// The sprite is named after the text following the last '/': "background/background_3"
        /// gives "background_3".
        /// </summary>
        static void Art(string path) { Resources.Register(path, new Sprite(path.Substring(path.LastIndexOf('/') + 1))); }

        public static void Register()
        {
            for (int i = 0; i < Backgrounds; i++)
            {
                Art("background/background_" + i);
                // Accessories are grouped per background, so background 2, piece 5 is
                // "FloorAccessory/Accessory_2/accessory_2_5". That makes 48 sprites in all.
                for (int k = 0; k < Accessories; k++) Art("FloorAccessory/Accessory_" + i + "/accessory_" + i + "_" + k);
            }
            // Weapons and skins count from 1, while backgrounds and accessories count from 0.
            for (int i = 1; i <= Weapons; i++) Art("Sprite_Weapon/weapons_" + i);
            for (int i = 1; i <= Skins; i++)
            {
                // Skin numbers have two digits, player_01 to player_04. Each skin gets a sprite in
                // two folders and a sprite mesh.
                Art("Sprite_Player/player_" + i.ToString("00"));
                Art("Player/player_" + i.ToString("00"));
                Resources.Register("Player/playerMesh_" + i.ToString("00"), new SpriteMesh("playerMesh_" + i.ToString("00")));
            }

            GameObject stair = Prefab(null, () =>
            {
                GameObject go = Obj("Stair");
                go.tag = "Stair";
                go.AddComponent<SpriteRenderer>();
                Box(go, 2.6f, 2.45f, true);
                return go;
            });
            GameObject tile = Prefab(null, () =>
            {
                GameObject go = Obj("FloorTile");
                go.AddComponent<SpriteRenderer>();
                return go;
            });
            Prefab("Floor", () =>
            {
                GameObject go = Obj("Floor");
                // The floor root is scaled 3 by 0.1, and its children inherit that scale.
                go.transform.localScale = new Vector3(3f, 0.1f, 1f);
                var fc = go.AddComponent<FloorController>();
                fc.stairObj = stair;
                fc.floorObj = tile;
                fc.floorParent = Obj("FloorParent", go.transform).transform;
                // The stairs sit two levels down, under StairRoot, with their own Animator. The
                // controller gets the inner Stairs transform.
                GameObject stairs = Obj("Stairs", Obj("StairRoot", go.transform).transform);
                stairs.AddComponent<Animator>();
                fc.stairParent = stairs.transform;
                return go;
            });

            GameObject particles(string name) { GameObject go = Obj(name); go.AddComponent<ParticleSystem>(); return go; }
            Prefab("Effects/StairHit", () => particles("StairHit"));
            Prefab("Effects/CriticalTimeEffect", () =>
            {
                GameObject go = particles("CriticalTimeEffect");
                Obj("Glow", go.transform);
                Obj("Shine", go.transform);
                return go;
            });
            Prefab("Effects/CriticalTrail", () => { GameObject go = Obj("CriticalTrail"); go.AddComponent<TrailRenderer>(); return go; });
            // The hit and fire effects and the damage canvas come before the bullet and weapons
            // that reference them.
            GameObject hit = Prefab(null, () => particles("HitEffect"));
            GameObject fire = Prefab(null, () => particles("FireEffect"));
            GameObject damage = Prefab(null, () =>
            {
                GameObject go = Obj("DamageCanvas");
                Label("Damage", go.transform);
                return go;
            });
            GameObject bullet = Prefab(null, () =>
            {
                GameObject go = Obj("Bullet");
                var bc = go.AddComponent<BulletController>();
                bc.effectObj = hit;
                bc.damageCanvas = damage;
                // Gravity is zeroed so the bullet's body isn't pulled down.
                go.AddComponent<Rigidbody2D>().gravityScale = 0f;
                Box(go, 0.12f, 0.12f, false);
                return go;
            });
            var scope = new Sprite("scope", new Vector2(1f, 0.04f), new Vector2(0f, 0.5f));
            GameObject firstWeapon = null;
            for (int i = 1; i <= Weapons; i++)
            {
                GameObject w = Prefab("Weapon/Weapon_" + i, () =>
                {
                    GameObject go = Obj("Weapon_" + i);
                    var wc = go.AddComponent<WeaponController>();
                    wc.bulletObj = bullet;
                    wc.fireEffectObj = fire;
                    wc.injectionPoint = Obj("Muzzle", go.transform, 0.35f, 0.03f).transform;
                    wc.scope = Obj("Scope", go.transform, 0.35f, 0f);
                    wc.scope.AddComponent<SpriteRenderer>().sprite = scope;
                    return go;
                });
                // The first weapon prefab is kept and handed to every enemy and boss built below.
                if (firstWeapon == null) firstWeapon = w;
            }

            // The folder's last six enemies jump.
            for (int i = 1; i <= 9; i++)
            {
                // Enemies 01 to 03 only walk; 04 to 09 also get JumpEnemyController.
                bool jumps = i > 3;
                Prefab("Enemy/Enemy_" + i.ToString("00"), () => Fighter("Enemy_" + i.ToString("00"), firstWeapon, 0.4f, 0.22f, jumps));
            }
            // Bosses have a 0.6 by 0.5 body against an enemy's 0.4 by 0.22, and they never jump.
            for (int i = 1; i <= Bosses; i++)
                Prefab("Boss/Boss_" + i.ToString("00"), () => Fighter("Boss_" + i.ToString("00"), firstWeapon, 0.6f, 0.5f, false));

            Prefab("Treasure", () =>
            {
                GameObject go = Obj("Treasure");
                go.AddComponent<TreasureController>();
                go.AddComponent<SpriteRenderer>();
                Box(go, 1f, 2f, true);
                return go;
            });
            for (int k = 0; k < Accessories; k++)
            {
                // Floor accessory objects exist only for set 01, pieces 0 to 5.
                Prefab("FloorAccessoryObj/Accessory_01_" + k, () =>
                {
                    GameObject go = Obj("Accessory_01_" + k);
                    Obj("Sprite", go.transform).AddComponent<SpriteRenderer>();
                    return go;
                });
            }
            Prefab("MovieLoadingCanvas", () =>
            {
                GameObject go = Obj("MovieLoadingCanvas");
                Label("Loading", go.transform, "Loading...");
                Label("Text", Obj("FailedPanel", go.transform).transform, "Failed to load the movie.");
                return go;
            });
        }

        /// <summary>An enemy or boss: the root walks, the body (tagged "Player") is hit and lands.</summary>
        static GameObject Fighter(string name, GameObject weapon, float width, float height, bool jumps)
        {
            // The root carries EnemyController. The Body child carries the physics body, the
            // collider, a PlayerCollision that points back to that controller, and the sprite.
            GameObject go = Obj(name);
            var ec = go.AddComponent<EnemyController>();
            GameObject body = Obj("Body", go.transform);
            body.tag = "Player";
            body.AddComponent<Rigidbody2D>().gravityScale = 0f;
            // The box is lifted by half its height, so a 0.4 by 0.22 enemy box spans 0 to 0.22
            // above the body's origin.
            Box(body, width, height, false, height / 2);
            body.AddComponent<PlayerCollision>().pc = ec;
            if (jumps) body.AddComponent<JumpEnemyController>();
            body.AddComponent<SpriteRenderer>();
            ec.player = body;
            ec.weaponObj = weapon;
            // The gun sits 0.1 ahead and at 60% of the body height: 0.132 for an enemy, 0.3 for a
            // boss.
            ec.gunPos = Obj("GunPos", body.transform, 0.1f, height * 0.6f).transform;
            return go;
        }
    }
}
