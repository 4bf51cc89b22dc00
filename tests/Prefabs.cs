/*
 * Builds the projectile prefabs the weapon tests fire: Body makes a Host prefab with a layer, a
 * sphere collider of the given radius and a Rigidbody with or without gravity, and each public
 * factory adds its script on top, wired to those parts and to effects or clips from Level.
 */
using UnityEngine;

/// <summary>The weapons' projectile prefabs, as their prefab assets hold them.</summary>
public static class Prefabs
{
    static GameObject Body(string name, float radius, bool gravity = false, string layer = "Default")
    {
        var prefab = Host.Prefab(name);
        prefab.layer = Level.Layer(layer);
        prefab.Add<SphereCollider>(("radius", radius));
        prefab.Add<Rigidbody>(("useGravity", gravity));
        return prefab;
    }

    /// <summary>On the Room layer, which ShotgunShot passes through: the pellets that start at one point don't stop each other.</summary>
    public static GameObject Pellet()
    {
        var pellet = Body("Pellet", 0.002f, layer: "Room");
        pellet.Add<ShotgunShot>(("impact", Level.Effect("Impact")));
        return pellet;
    }

    public static GameObject Homing(float speed = 20)
    {
        var shot = Body("HomingShot", 0.2f);
        // rigid is the Rigidbody that Body already added, so the script drives the prefab's own
        // body.
        shot.Add<HomingShot>(("speed", speed), ("explosionPrefab", Level.Effect("Explosion")), ("rigid", shot.GetComponent<Rigidbody>()));
        return shot;
    }

    public static Coin Coin()
    {
        var coin = Body("Coin", 0.3f, true, "Coin");
        // Unlike the others this returns the Coin component, not its GameObject; the coin falls
        // under gravity on its own Coin layer.
        return coin.Add<Coin>(("rigidbody", coin.GetComponent<Rigidbody>()), ("source", coin.Add<AudioSource>()), ("landingNoise", Level.Clip(0.1f)));
    }

    public static GameObject Nail()
    {
        var nail = Body("Nail", 0.002f, true);
        nail.Add<Nail>(("rigid", nail.GetComponent<Rigidbody>()), ("collider", nail.GetComponent<Collider>()), ("pullForce", 10f),
            ("trail", nail.Add<TrailRenderer>()), ("damage", 1f));
        return nail;
    }

    public static GameObject Core()
    {
        var core = Body("Core", 0.1f);
        core.Add<ShotgunCore>(("explosionPrefab", Level.Effect("Explosion")));
        return core;
    }
}
