using System.Collections.Generic;
using UnityEngine;

public class Coin : MonoBehaviour
{
    Vector3 rotatX = Vector3.zero;
    PlayerManager playerManager;
    [SerializeField]
    Rigidbody rigidbody;
    [SerializeField]
    AudioSource source;
    [SerializeField]
    AudioClip landingNoise;
    // Start is called before the first frame update
    void Start()
    {
        // Spins the coin 720 degrees per second around its x axis.
        rotatX.x = 720;
        playerManager = GameObject.FindObjectOfType<PlayerManager>();
        rigidbody.AddForce(transform.forward * 15f, ForceMode.Impulse);
        rigidbody.AddForce(transform.up * 9f, ForceMode.Impulse);
        // Adding the player's velocity makes a coin thrown while moving keep the player's motion.
        rigidbody.AddForce(playerManager.rigid.velocity, ForceMode.Impulse);
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(rotatX * Time.deltaTime);
        // Adds one hundredth of gravity per second on top of the physics gravity, so the coin
        // falls slightly faster.
        rigidbody.velocity = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y + Physics.gravity.y /100 * Time.deltaTime, rigidbody.velocity.z);
    }
    /// <summary>
    /// Recursive. It walks visible coins nearest first and records each position, then strikes the
    /// nearest visible live weak spot. Every coin in the chain destroys itself. The first call
    /// passes null and builds the list of all other coins.
    /// </summary>
    public void GetClosestTarget(List<Vector3> positions, float damage, GameObject instatiateOnhit = null, List<Coin> coins = null)
    {
        if(coins == null) {
            Coin[] coinsArr = GameObject.FindObjectsOfType<Coin>();
            coins = new List<Coin>();
            foreach(Coin coi in coinsArr)
            {
                if(coi.gameObject!= gameObject)
                {
                    coins.Add(coi);
                }  
            }
        }
        List<RaycastHit> hits = new List<RaycastHit>();                     //Liste des hit Raycast 
        if(coins.Count > 0)                                                 //Si il y a toujours des Coins dans la liste :
        {
            //Pour chaque coin de la liste on effectue un raycast pour savoir si il est visible ou non:
            foreach (Coin coin in coins)                                    //On zieute les coins 1 par 1
            {  
                Vector3 relativePos = coin.transform.position - transform.position ;     //|| Calcul de la direction vers le coin 
                Vector3 forwardDir = relativePos.normalized;                             //||                                
                Physics.Raycast(transform.position, forwardDir, out RaycastHit hit);     //|| On créait un rayon qui va dans la direction du coin et on stock dans hit ce qu'il touche
                if (hit.collider.gameObject == coin.gameObject)                // si il touche le coin en question alors:
                {    
                    hits.Add(hit);                                             // on ajoute le hit à la liste des hits voulus 
                }                                                               
            }

            //On trouve le plus proche:
            float distance = float.PositiveInfinity;            //Distance minimum pour savoir quel coin vaut le plus la peine d'être sélectionné
            Coin closestCoin = new Coin();
            foreach (RaycastHit hit in hits)                                  
            {
                if(Vector3.Distance(transform.position, hit.point ) < distance)                 //Si la "distance minimum" est > que la distanc actuel alors
                {
                    closestCoin = hit.collider.gameObject.GetComponent<Coin>();                 //Le coin selectionné est ce collider ci
                    distance = Vector3.Distance(transform.position, hit.point);                 //Et la distance minimum est la distance actuel.
                }
            }
            if(closestCoin != null)                             //A partir d'ici on effectue le code des actions qui suivent.
            {
                positions.Add(closestCoin.transform.position);  //On envoi la position du coin selectionné dans la liste des positions
                // Removing the chosen coin before recursing keeps the chain from revisiting it, so
                // the recursion ends once the list empties.
                coins.Remove(closestCoin);                      //On enleve le coin selectionné de liste pour ne pas resprite dessus 
                closestCoin.GetClosestTarget(positions, damage, instatiateOnhit, coins);       // On rappel cette meme fonction avec le coin trouvé..
                
            }
            // The +40 Bounce is awarded after the deeper call returns, so coins further down the
            // chain score first.
            float bonus = 40;               
            List<string> scoreStrings = new List<string>();
            scoreStrings.Add(" +Bounce\n");
            playerManager.AddScore(scoreStrings, bonus);
        }   
        else //Si il ny a plus de coin alors:;
        {
            //On effectue la même chose que au dessu mais avec les weakspots
            WeakSpot[] ennemies = GameObject.FindObjectsOfType<WeakSpot>();
            WeakSpot closestEnnemy = new WeakSpot();
            foreach(WeakSpot ennmy in ennemies)
            {
                Vector3 dir = (ennmy.transform.position - transform.position);
                Vector3 forwardDir = dir.normalized;
                Physics.Raycast(transform.position, forwardDir, out RaycastHit hit);
                // Weak spots whose enemy is already killed are skipped, so a ricochet never lands
                // on a corpse.
                if (hit.collider.gameObject == ennmy.gameObject && ennmy.manager.killed == false)
                {
                    hits.Add(hit);
                }
            }
            float distance = float.PositiveInfinity;

            foreach (RaycastHit hit in hits)
            {
                if (Vector3.Distance(transform.position, hit.point) < distance)
                {
                    closestEnnemy = hit.collider.gameObject.GetComponent<WeakSpot>();
                    distance = Vector3.Distance(transform.position, hit.point);
                }
            }
            if (closestEnnemy != null)
            {
                positions.Add(closestEnnemy.transform.position);
                // The optional prefab appears on the weak spot before damage is applied.
                if(instatiateOnhit != null)
                {
                    Instantiate(instatiateOnhit, closestEnnemy.transform.position, Quaternion.identity);
                }
                closestEnnemy.GotHit(damage);
            }
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Touching any trigger plays the landing noise, then removes the coin 0.125 seconds later.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        source.clip = landingNoise;
        source.Play();
        Destroy(gameObject, 0.125f);
    }
}
