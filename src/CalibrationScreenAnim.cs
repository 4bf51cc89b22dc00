using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types `sentence` into `displayedText` one character per tick and plays the sound for each one.
/// </summary>
public class CalibrationScreenAnim : MonoBehaviour
{
    [TextArea(10, 10)]
    [SerializeField] private string sentence;

    [SerializeField] private Text displayedText;
    [SerializeField] private AudioSource sound;
    [SerializeField] private float timeBetweenEachCharac = 0.05f; //in sec

    [SerializeField] private bool sceneChanger;

    private float timer;
    private int currentCarac;

    private bool waitFor1Sec;

    void Start()
    {
    }

    void Update()
    {
        // Unscaled time keeps the typing going while Time.timeScale is 0.
        timer -= Time.unscaledDeltaTime;

        //to make animation
        if (timer <= 0 && currentCarac < sentence.Length)
        {
            //To check if it is a color tag
            if (currentCarac < sentence.Length - 6)
            {
                if (sentence[currentCarac] == '<' && sentence[currentCarac + 1] == 'c' && sentence[currentCarac + 2] == 'o' && sentence[currentCarac + 3] == 'l' && sentence[currentCarac + 4] == 'o' && sentence[currentCarac + 5] == 'r' && sentence[currentCarac + 6] == '=')
                {
                    //it is color tag
                    if (!waitFor1Sec) //if it is first time seeing '<'
                    {
                        // The first time a color tag is seen, typing pauses one second before the
                        // whole colored run appears.
                        timer = 1f;//wait for one sec
                        waitFor1Sec = true;
                        return; //exit Update() early
                    }
                    else //if it is second time seeing '<'
                    {
                        // The tag and its text are appended whole, so Text never shows a half-open
                        // tag.
                        displayedText.text += ReturnColoredString();//instanly load all colored sentence
                        sound.Play();//play sound
                        return; //exit Update() early
                    }
                }
            }

            displayedText.text += sentence[currentCarac];//show character
            sound.Play();//play sound

            currentCarac++;//get ready for next character

            if (currentCarac < sentence.Length)//if it is not last chacacter
            {
                timer = timeBetweenEachCharac;
            }
            else//if it is last chacacter
            {
                // After the last character, hold two seconds before destroying or loading.
                timer = 2f;
            }

        }
        else if (currentCarac >= sentence.Length && timer <= 0 && !sceneChanger)//at last destroy the game object if it never change the scene
        {
            Debug.Log(gameObject.name + " destroyed");
            Destroy(gameObject);
        }
        else if (currentCarac >= sentence.Length && timer <= 0 && sceneChanger)//at last change scene after some second if it never destroy the game object
        {
            // Game time is restored before scene index 1 loads, because the typing ran on unscaled
            // time.
            Time.timeScale = 1;
            UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        }
    }

    /// <summary>
    /// Copies from the current index through the closing "&lt;/color&gt;" and leaves the index just
    /// past it. It also sets another one-second pause and clears waitFor1Sec for the next tag.
    /// </summary>
    private string ReturnColoredString()//return color tag string
    {
        string thisCaracString = "";

        timer = 1f;//wait for one sec

        //to render until substring is "</color>
        while (currentCarac < 7 || (sentence[currentCarac - 7] != '<' || sentence[currentCarac - 6] != '/' || sentence[currentCarac - 5] != 'c' || sentence[currentCarac - 4] != 'o' || sentence[currentCarac - 3] != 'l' || sentence[currentCarac -2 ] != 'o' || sentence[currentCarac - 1] != 'r' || sentence[currentCarac] != '>'))
        {
            thisCaracString += sentence[currentCarac];
            currentCarac++;
        }


        thisCaracString += ">";//add last '>'

        currentCarac += 1; //get ready for next character

        waitFor1Sec = false;

        return thisCaracString;
    }

}
