/*
 * Holds the player's hp, stamina, score, rank and gun slots, refreshes the HUD each unpaused
 * frame, and saves and loads progress as JSON. Update applies camera shake and mouse pitch,
 * regenerates stamina, decays the rank bar and switches weapons through gunSelec. Other components
 * call AddScore, TakeDamage and shakyCam to feed it. SavePlayer copies the live fields into the
 * nested ValueStockage record. LoadPlayer reads that record back and rebuilds the gun slots from
 * allGuns by stored ID. Start must run first, because it fixes maxGuns and the camera rest
 * position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerManager : MonoBehaviour
{
    /// <summary>
    /// Flat record written to and read from playerSave.txt; its public fields become the JSON keys.
    /// gun1ID and gun2ID are indices into allGuns, and a negative ID leaves that slot unchanged on
    /// load.
    /// </summary>
    private class ValueStockage
    {
        public float hp = 100;
        public float stamina = 100;
        public Vector3 position = Vector3.zero;
        public float dashTimer;
        public float meleeDamage;
        public int currentGun;
        public float currentScore;
        public float killNumber;
        public float totalLevelTime;
        public float rotationY;
        public int gun1ID;
        public int gun2ID;
        public int currentCheckPoint;
    }

    [SerializeField] GameObject playerPrefab;

    [SerializeField] Image hpBar;
    [SerializeField] Image staminaBar;
    [SerializeField] Image noteBar;
    [SerializeField] GameObject notePanel;

    [SerializeField] Text scoreText;
    [SerializeField] Text noteText;

    [SerializeField] Animator anim;

    [SerializeField] MeleeSendBack meleeCollider;

    [SerializeField] Image hurtBorderImage;

    [SerializeField] GameObject HPUI;
    [SerializeField] GameObject DeathUI;

    [SerializeField] GameObject camera;

    [SerializeField] AudioSource playerSound;
    [SerializeField] AudioSource playerPunchSound;
    [SerializeField] AudioSource playerStruckSound;

    /// <summary>
    /// Capped at 100 every frame. At 0 or below, Update only plays the death animation and listens
    /// for R.
    /// </summary>
    public float hp = 100;
    public float stamina = 100;

    public Rigidbody rigid;

    /// <summary>
    /// shakyTimeTimer counts down the remaining shake, and baseShakyCamTimer keeps its starting
    /// length. Their ratio scales the jitter from full strength down to zero.
    /// </summary>
    float shakyTimeTimer = 0;
    float baseShakyCamTimer = 0;
    float shakyCamForce = 10;

    float meleeCooldown = 0;

    /// <summary>
    /// Rank index 0..7, shown by setNote; each step also raises the score multiplier in AddScore.
    /// </summary>
    float currentNote;

    public float dashTimer;

    public float meleeDamage;

    int currentGun;
    /// <summary>
    /// Set from guns.Count in Start and used as the wrap-around bound when switching guns.
    /// </summary>
    int maxGuns;

    public List<GameObject> guns = new List<GameObject>();

    [SerializeField] List<GameObject> allGuns = new List<GameObject>();

    /// <summary>
    /// Stamina value from last frame; any difference restarts the 3-second regeneration delay.
    /// </summary>
    float lastFrameStamina;
    float staminaRegenTimer;

    /// <summary>
    /// Accumulated camera pitch in degrees, kept within -90..90.
    /// </summary>
    float xRotCam;

    [HideInInspector] public int currentCeckpoint;

    [HideInInspector] public float currentScore;
    [HideInInspector] public float killNumber;
    [HideInInspector] public float totalLevelTime;

    /// <summary>
    /// Absolute change in position per axis since the last unpaused frame. It is not divided by
    /// time, so it is a distance per frame.
    /// </summary>
    [HideInInspector] public Vector3 currentVelocity;
    Vector3 oldPos;
    Vector3 cameraBaseLocalPos;

    private void Awake()
    {
        
    }

    void Start()
    {
        // Seeding these makes the first frame see no movement and no stamina change.
        oldPos = transform.position;

        lastFrameStamina = stamina;

        maxGuns = guns.Count;

        // Rest position that the shake offsets are measured from.
        cameraBaseLocalPos = camera.transform.localPosition;

        gunSelec();
    }

    void Update()
    {
        if (shakyTimeTimer > 0)
        {
            // Resetting to the rest position first keeps offsets from piling up across frames.
            camera.transform.localPosition = cameraBaseLocalPos;
            // Each axis gets a random offset within ±shakyCamForce, scaled by the remaining
            // fraction and by unscaled delta time, so the shake runs even while paused. Example:
            // force 10 with 0.1 s left of 0.2 s gives ±5 × deltaTime.
            camera.transform.localPosition += new Vector3((Random.Range(-Mathf.Lerp(0, shakyCamForce, shakyTimeTimer / baseShakyCamTimer), Mathf.Lerp(0, shakyCamForce, shakyTimeTimer / baseShakyCamTimer)) * Time.unscaledDeltaTime), Random.Range(-Mathf.Lerp(0, shakyCamForce, shakyTimeTimer / baseShakyCamTimer), Mathf.Lerp(0, shakyCamForce, shakyTimeTimer / baseShakyCamTimer)) * Time.unscaledDeltaTime, 0);
            shakyTimeTimer -= Time.unscaledDeltaTime;
        }
        else
        {
            camera.transform.localPosition = new Vector3(0,0.81f,0);
        }

        if(hp > 100) { hp = 100; }

        if(hp <= 0)
        {
            // The death animation is replayed every frame. R destroys this object, and return
            // skips the rest of Update.
            anim.Play("Dead");

            if (Input.GetKeyDown(KeyCode.R))
            {
                Destroy(this.gameObject);
                return;
            }
        }
        else 
        {
            // Everything below freezes while timeScale is 0, including level time, look,
            // regeneration and rank decay.
            if (Time.timeScale != 0)
            {
                totalLevelTime += Time.deltaTime;

                // Sensitivity comes from the same PlayerPrefs key the movement controller uses for
                // yaw, with 100 as the default.
                float mouseY = Input.GetAxis("Mouse Y") * PlayerPrefs.GetFloat("Mouse Sensi", 100) * Time.deltaTime;

                xRotCam -= mouseY;

                xRotCam = Mathf.Clamp(xRotCam, -90, 90);
                camera.transform.localRotation = Quaternion.Euler(xRotCam, 0, 0);

                // Fades the hurt border by 0.5 alpha per second, so a hit's full-alpha border
                // clears in 2 s. TakeDamage treats that alpha as an invulnerability window.
                hurtBorderImage.color -= new Color(0, 0, 0, 1 * (Time.deltaTime / 2f));


                // Must be read before oldPos is overwritten at the end of this branch.
                currentVelocity = transform.position - oldPos;

                if (currentVelocity.x < 0) { currentVelocity = new Vector3(-currentVelocity.x, currentVelocity.y, currentVelocity.z); }

                if (currentVelocity.y < 0) { currentVelocity = new Vector3(currentVelocity.x, -currentVelocity.y, currentVelocity.z); }

                if (currentVelocity.z < 0) { currentVelocity = new Vector3(currentVelocity.x, currentVelocity.y, -currentVelocity.z); }

                // A stamina spend such as a dash or slam resets the delay to 3 s. Once the delay
                // runs out, stamina refills at 40 per second, so going from 34 to 100 takes about
                // 1.65 s.
                if (stamina != lastFrameStamina)
                {
                    staminaRegenTimer = 3;
                }

                staminaRegenTimer -= Time.deltaTime;

                if (staminaRegenTimer < 0)
                {
                    stamina += 40 * Time.deltaTime;
                }
                if (stamina > 100)
                {
                    stamina = 100;
                }

                // Polled every frame so E and A can switch guns.
                gunSelec();

                hpBar.fillAmount = hp / 100;
                staminaBar.fillAmount = stamina / 100;

                meleeCooldown -= Time.deltaTime;

                // The rank bar drains 0.2 per second, so a full bar empties in 5 s. When it
                // empties above rank 0, the rank drops one step and the bar refills. An empty bar
                // hides the panel.
                if (noteBar.fillAmount > 0)
                {
                    noteBar.fillAmount -= Time.deltaTime / 5;

                    setNote();

                    if (currentNote > 0 && noteBar.fillAmount <= 0)
                    {
                        currentNote--;

                        noteBar.fillAmount = 1;

                        // Clears the accumulated score lines whenever the rank drops.
                        scoreText.text = "";
                    }

                    notePanel.SetActive(true);
                }
                else
                {
                    notePanel.SetActive(false);

                    scoreText.text = "";
                }

                // F punches at most once every 0.5 s of scaled time.
                if (Input.GetKeyDown(KeyCode.F) && meleeCooldown <= 0)
                {
                    anim.Play("Punch");

                    playerPunchSound.Play();

                    meleeCooldown = 0.5f;

                    Punch();
                }

                // Both snapshots are taken last, so the next frame compares against this one.
                lastFrameStamina = stamina;

                oldPos = transform.position;
            }
        }
    }
    /// <summary>
    /// E moves to the next slot and A to the previous, wrapping at either end; with 2 slots, A from
    /// slot 0 gives slot 1. The move happens only if the target holds a Gun whose ID is not -1, and
    /// then every other slot object is deactivated. A currentGun of -1 disables switching.
    /// </summary>
    void gunSelec()
    {
        if (currentGun != -1) 
        {
            int testgun = currentGun;

            if (Input.GetKeyDown(KeyCode.E))
            {
                testgun += 1;
            }

            if (Input.GetKeyDown(KeyCode.A))
            {
                testgun -= 1;
            }

            if(testgun >= maxGuns) { testgun = 0; }
            if(testgun < 0) { testgun = maxGuns - 1; }

           

            if (guns[testgun].GetComponent<Gun>() != null && guns[testgun].GetComponent<Gun>().ID != -1)
            {
                currentGun = testgun;

                // The loop variable shadows the field, so this.currentGun is needed to read the
                // stored index.
                foreach (GameObject currentGun in guns)
                {
                    if (currentGun != guns[this.currentGun])
                    {
                        currentGun.SetActive(false);
                    }
                    else
                    {
                        currentGun.SetActive(true);
                    }
                }
            }
        }

    }

    

    /// <summary>
    /// Maps rank 0..7 to its rich-text label; any other value leaves the text unchanged.
    /// </summary>
    void setNote()
    {
        switch (currentNote)
        {
            case 0:
                noteText.text = "<color=blue>D</color>estructive";
                break;

            case 1:
                noteText.text = "<color=Green>C</color>haotic";
                break;
            case 2:
                noteText.text = "<color=orange>B</color>rutal";
                break;
            case 3:
                noteText.text = "<color=cyan>A</color>narchic";
                break;
            case 4:
                noteText.text = "<color=red>S</color>upreme";
                break;
            case 5:
                noteText.text = "<color=red>SS</color>adistic";
                break;
            case 6:
                noteText.text = "<color=red>SSS</color>historm";
                break;
            case 7:
                noteText.text = "<color=red>BLOODBATH</color>";
                break;
        }
    }

    /// <summary>
    /// Adds scoreAdded/100 to the rank bar. On overflow below rank 7, the rank rises and the excess
    /// carries over: fill 0.9 plus 30 points gives the next rank with fill 0.3 − 0.1 = 0.2. At rank
    /// 7 the bar stays full. Score is multiplied by 1 + 0.25 per rank, so 30 points at rank 2 add
    /// 45. Each call counts one kill, and each string is prepended, so the last one ends up on top.
    /// </summary>
    public void AddScore(List<string> scoreString ,float scoreAdded)
    {
        if (noteBar.fillAmount + scoreAdded / 100 <= 1)
        {
            noteBar.fillAmount += scoreAdded / 100;
        }
        else
        {
            if (currentNote < 7)
            {
                currentNote++;

                noteBar.fillAmount = (scoreAdded / 100) - (1 - noteBar.fillAmount);

                
            }
            else
            {
                noteBar.fillAmount = 1;
            }
        }

        currentScore += scoreAdded * (1 + (currentNote * 0.25f));

        killNumber++;

        foreach(string str in scoreString)
        {
            scoreText.text = str + scoreText.text;
        }
    }

    /// <summary>
    /// Enables the melee collider, then hands it to MeleeSendBack's activateTimer.
    /// </summary>
    public void Punch()
    {
        meleeCollider.collider.enabled = true;
        meleeCollider.activateTimer();
    }

    /// <summary>
    /// If slot 0 holds a Gun with a negative ID, it is replaced by a new instance of allGuns[0].
    /// The new gun goes under the old parent at the old position, and that local pose is recorded
    /// as its base.
    /// </summary>
    public void GunReady()
    {
        if (guns[0].GetComponent<Gun>().ID < 0)
        {
            Transform baseTrans = guns[0].transform;
            // Destroy takes effect at the end of the frame, so the old object's transform can
            // still be read in the Instantiate call below.
            Destroy(guns[0]);

            guns[0] = Instantiate(allGuns[0], guns[0].transform.position, guns[0].transform.rotation);

            guns[0].transform.parent = baseTrans.parent;
            guns[0].transform.position = baseTrans.position;

            guns[0].GetComponent<Gun>().baseLocalPos = guns[0].transform.localPosition;
            guns[0].GetComponent<Gun>().baseRot = guns[0].transform.localRotation;
        }
    }

    /// <summary>
    /// Starts a shake; a new call replaces any shake in progress rather than adding to it.
    /// </summary>
    public void shakyCam(float timer, float shakyCamPower = 10)
    {
        baseShakyCamTimer = timer;
        shakyTimeTimer = timer;
        shakyCamForce = shakyCamPower;
    }

    /// <summary>
    /// Damage applies only once the hurt border has fully faded, so hits within about 2 s of the
    /// last one are ignored. A hit sets the border to full alpha, plays the struck sound and by
    /// default shakes the camera for 0.2 s.
    /// </summary>
    public void TakeDamage(int damage, bool shakyCamActivator = true, float shakyCamPower = 10)
    {
        if(hurtBorderImage.color.a <= 0)
        {
            hp -= damage;
            hurtBorderImage.color = new Color(1, 1, 1, 1);

            playerStruckSound.Play();

            if(shakyCamActivator)
            {
                shakyCam(0.2f, shakyCamPower);
            }
        }

        
    }

    /// <summary>
    /// Clearing the border alpha lets damage land at once. Rank, noteBar, guns and position are
    /// left untouched.
    /// </summary>
    public void ResetValues()
    {
        shakyTimeTimer = 0;

        meleeCooldown = 0;

        stamina = 100;
        hp = 100;

        dashTimer = 0;

        currentGun = 0;

        staminaRegenTimer = 0;

        hurtBorderImage.color = new Color(0, 0, 0, 0);

        currentScore = 0;
        killNumber = 0;
        totalLevelTime = 0;

        currentVelocity = Vector3.zero;
    }

    /// <summary>
    /// Stores newPos as the position and keeps only the Y rotation. Writes pretty-printed JSON to
    /// playerSave.txt under Application.dataPath, replacing any earlier content. Needs at least two
    /// gun slots, each holding a Gun.
    /// </summary>
    public void SavePlayer(Vector3 newPos)
    {
        ValueStockage value = new ValueStockage { hp = this.hp, stamina = this.stamina, position = newPos, dashTimer = this.dashTimer, meleeDamage = this.meleeDamage, currentGun = this.currentGun, currentScore = this.currentScore,
        killNumber = this.killNumber, totalLevelTime = this.totalLevelTime, rotationY = transform.rotation.eulerAngles.y, currentCheckPoint = currentCeckpoint, gun1ID = guns[0].GetComponent<Gun>().ID, gun2ID = guns[1].GetComponent<Gun>().ID};

        string json = JsonUtility.ToJson(value, true);

        if (System.IO.File.Exists(Application.dataPath + "/playerSave.txt")) 
        {
            System.IO.File.WriteAllText(Application.dataPath + "/playerSave.txt", json);
        }
        else
        {
            System.IO.File.Create(Application.dataPath + "/playerSave.txt").Dispose();
            System.IO.File.WriteAllText(Application.dataPath + "/playerSave.txt", json);
        }
    }

    /// <summary>
    /// Hp and stamina always come back at 100, whatever was stored. Position and yaw are applied
    /// directly, and checkpoint 0 zeroes kills, score and time. If parsing yields null, a fresh
    /// save of the current position is written instead. A missing file is created empty.
    /// </summary>
    public void LoadPlayer()
    {
        if(System.IO.File.Exists(Application.dataPath + "/playerSave.txt"))
        {
            string content = System.IO.File.ReadAllText(Application.dataPath + "/playerSave.txt");

            ValueStockage value = JsonUtility.FromJson<ValueStockage>(content);

            if(value == null)
            {
                SavePlayer(transform.position);
                return;
            }

            hp = 100;
            stamina = 100;
            dashTimer = value.dashTimer;
            meleeDamage = value.meleeDamage;
            currentGun = value.currentGun;
            currentScore = value.currentScore;
            killNumber = value.killNumber;
            totalLevelTime = value.totalLevelTime;

            transform.position = value.position;
            transform.rotation = Quaternion.Euler(0, value.rotationY, 0);

            currentCeckpoint = value.currentCheckPoint;

            if (currentCeckpoint == 0) 
            {
                killNumber = 0;
                currentScore = 0;
                totalLevelTime = 0;
            }

            GiveGunsBasedOnSave(value);

            return;
        }

        if(!System.IO.File.Exists(Application.dataPath + "/playerSave.txt")) 
        {
            System.IO.File.Create(Application.dataPath + "/playerSave.txt").Dispose();
        }
    }

    /// <summary>
    /// Each of the first two slots with a stored ID of 0 or more is swapped for a new instance of
    /// allGuns[ID]. The new gun takes the old parent and position and gets a reset base pose, the
    /// same way GunReady handles slot 0.
    /// </summary>
    void GiveGunsBasedOnSave(ValueStockage value)
    {
        if (value.gun1ID >= 0)
        {
            Transform baseTrans = guns[0].transform;
            Destroy(guns[0]);

            guns[0] = Instantiate(allGuns[value.gun1ID], guns[0].transform.position, guns[0].transform.rotation);

            guns[0].transform.parent = baseTrans.parent;
            guns[0].transform.position = baseTrans.position;

            guns[0].GetComponent<Gun>().baseLocalPos = guns[0].transform.localPosition;
            guns[0].GetComponent<Gun>().baseRot = guns[0].transform.localRotation;
        }

        if (value.gun2ID >= 0)
        {
            Transform baseTrans = guns[1].transform;
            Destroy(guns[1]);

            guns[1] = Instantiate(allGuns[value.gun2ID], guns[1].transform.position, guns[1].transform.rotation);

            guns[1].transform.parent = baseTrans.parent;
            guns[1].transform.position = baseTrans.position;

            guns[1].GetComponent<Gun>().baseLocalPos = guns[1].transform.localPosition;
            guns[1].GetComponent<Gun>().baseRot = guns[1].transform.localRotation;
        }
    }

    void PlayerSound()
    {

    }

    private void OnCollisionEnter(Collision collision)
    {
        
    }
}
