/*
 * Drives a navmesh enemy from spawn to death. While hp is above zero, Update steers the agent
 * toward the player and passes its speed to the animator. If the agent leaves the navmesh, an
 * Enemy-tagged object falls into ragdoll. TakeDamage spawns blood and calls Die once hp reaches
 * zero, and the killed flag keeps the death steps, score and heal from running twice.
 * SetRagdollParts runs at Start and freezes all bodies so TurnOnRagdoll can release them later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;


public class EnemyManager : MonoBehaviour
{
    [SerializeField]
    Animator anim;
    [SerializeField]
    ParticleSystem BloodDrop;
    [SerializeField]
    float hp = 50, deathTimer = 10;
    [SerializeField]
    AudioSource sound,rightFootsound, leftFootsound, spawnSound;
    [SerializeField]
    GameObject deathParticle;
    [SerializeField]
    bool canFall = true;
    /// <summary>
    /// Filled by SetRagdollParts with the child colliders other than the root's own, and every
    /// rigidbody on and under this object.
    /// </summary>
    List<Collider> ragdolParts = new List<Collider>();
    List<Rigidbody> ragdolRigid = new List<Rigidbody>();
    [SerializeField]
    Rigidbody rigid;
    Vector3 forceWhenDeath = Vector3.zero;

    public NavMeshAgent agent;
    /// <summary>
    /// Cleared in every Update while alive, so a true value lasts only until the next such Update.
    /// </summary>
    [HideInInspector]
    public bool blownUp;
    GameObject playerObject;
    public bool givePoints = true;
    Vector3 oldPos;
    [HideInInspector]
    public bool killed;
    [NonSerialized]
    public float agentBaseSpeed;
    // Start is called before the first frame update
    private void Awake()
    {
        // spawnSound is optional. It plays in Awake, as soon as the enemy exists.
        if(spawnSound != null)
        {
            spawnSound.Play();
        }
        
    }
    void Start()
    {
        playerObject = GameObject.FindGameObjectWithTag("Player");
        oldPos = transform.position;
        if(agent != null)
        {
            agentBaseSpeed = agent.speed;
        }
        SetRagdollParts();
    }

    // Update is called once per frame
    void Update()
    { 
        if(hp > 0 && playerObject != null)
        {
            blownUp = false;
            if(agent != null && agent.isOnNavMesh)
            {
                NavMeshHit hit;
                // Targets the navmesh point nearest the player within 2 units. If none is found,
                // the agent keeps its previous destination.
                if (NavMesh.SamplePosition(playerObject.transform.position, out hit, 2f, NavMesh.AllAreas))
                {
                    agent.SetDestination(hit.position);
                }
                
            }
            else if(gameObject.tag == "Enemy" && agent != null && agent.enabled == true)
            {
                // Off the navmesh the agent stops, so the ragdoll starts once.
                agent.enabled = false;
                TurnOnRagdoll();
            }
            // Speed is the distance moved since the last frame over deltaTime: 0.05 units in
            // 0.0167 seconds is about 3. The check skips frames with zero deltaTime, as when
            // timeScale is 0.
            if (anim != null && Time.deltaTime > 0)
            {
                anim.SetFloat("MoveSpeed", Vector3.Distance(oldPos, transform.position)/Time.deltaTime);
            }
            oldPos = transform.position;
            
            
        }
    }
    void SetRagdollParts()
    {
        Collider[] col = gameObject.GetComponentsInChildren<Collider>();
        Rigidbody[] rg = gameObject.GetComponentsInChildren<Rigidbody>();
        ragdolParts.Clear();
        ragdolRigid.Clear();
        foreach(Collider co in col)
        {
            if(co.gameObject != gameObject)
            {
                // Child colliders become solid, and the root's own collider is left as it is.
                co.isTrigger = false;
                ragdolParts.Add(co);
            }
        }
        foreach(Rigidbody r in rg)
        {
            // Bodies start kinematic and without gravity, so physics does not move them until
            // TurnOnRagdoll.
            r.isKinematic = true;
            r.useGravity = false;
            ragdolRigid.Add(r);
        }
    }
    public void TurnOnRagdoll()
    {
        // The animator is turned off so it stops posing the bones that physics now drives.
        anim.enabled = false;
        CharacterJoint[] Joints = gameObject.GetComponentsInChildren<CharacterJoint>();
        
        foreach (Collider part in ragdolParts)
        {
            part.isTrigger = false;  
            // Colliders, joints and limb bodies are removed after 10 seconds, which leaves the
            // meshes without physics.
            Destroy(part, 10f);
        }
        foreach (CharacterJoint Joint in Joints)
        {
            Destroy(Joint, 10f);
        }

        foreach (Rigidbody limb in ragdolRigid)
        {
            // Limbs move to the DeadEnemy layer.
            limb.gameObject.layer = LayerMask.NameToLayer("DeadEnemy");
            limb.isKinematic = false;
            limb.useGravity = true;
            Destroy(limb, 10f);
        }
        // This runs after the loop, so the serialized body ends with no gravity even if it was one
        // of the limbs.
        rigid.useGravity = false;
    }
    public void TakeDamage(Vector3 hitPos , float damage, List<string> scoreStrings, int toAdd)
    {
        if (BloodDrop != null)
        {
            ParticleSystem c = Instantiate(BloodDrop, hitPos, Quaternion.identity);
            ParticleSystem.Burst burst = new ParticleSystem.Burst();
            // Blood scales with damage: 3 damage gives a burst of 150 particles at the hit point.
            burst.count = 50 * damage;
            burst.time = 0f;
            c.emission.SetBurst(0, burst);
            c.Play();
        }
        hp -= damage;
        // killed stops later hits from calling Die again once hp is at or below zero.
        if (hp <= 0  && killed == false)
        {
            Die(scoreStrings, toAdd);
        }
    }
    void PlayRightFootstep()
    {
        rightFootsound.Play();
    }
    void PlayLeftFootstep()
    {
        leftFootsound.Play();
    }
    public float GetHp()
    {
        return hp;
    }
    public void Die(List<string> scoreStrings, int toAdd)
    {
        // Die checks the same guard, so calling it directly does nothing while hp is above zero.
        if (hp <= 0 && killed == false)
        {
            killed = true;
            if (agent != null)
            {
                agent.enabled = false;
            }
            // Detaching from the parent means the body no longer follows the parent's movement or
            // gets destroyed with it.
            transform.parent = null;
            Destroy(Instantiate(deathParticle, transform.position, Quaternion.Euler(new Vector3(-90, 0, 0))), 5);
            PlayerManager manager = playerObject.GetComponent<PlayerManager>();
            if (gameObject.tag == "Enemy")
            {

                // A kill within 4 units heals a living player by 30.
                if (Vector3.Distance(manager.transform.position, transform.position) < 4f && manager.hp > 0)
                {
                    manager.hp += 30;
                }
                
                manager.shakyCam(0.2f, 10);

                TurnOnRagdoll();
                foreach (BodyPartManager coll in GetComponentsInChildren<BodyPartManager>())
                {
                    coll.Death();
                }
                sound.Play();
                
                manager.AddScore(scoreStrings, toAdd);
                Destroy(gameObject, deathTimer);
            }
            else
            {
                // Objects not tagged Enemy are only removed after deathTimer, with no ragdoll,
                // sound or score.
                Destroy(gameObject, deathTimer);
            }

            

        }
    }
    public void Bump()
    {
        // Lifts the body one unit and launches it upward with an impulse of 200. Because the agent
        // is disabled, the off-navmesh branch in Update no longer ragdolls it.
        if (canFall == true)
        {
            agent.enabled = false;
            rigid.useGravity = true;
            rigid.isKinematic = false;
            transform.position = transform.position + Vector3.up;
            rigid.AddForce(Vector3.up * 200, ForceMode.Impulse);
        }
    }
}
