/*
 * Runs a fixed five-second loading screen. Each physics step advances a timer, updates the
 * percentage text and fill bar, and shows one of nine pictures with a caption, chosen by which
 * ninth of the time has passed. Start preloads everything under the Resources path Asset/ and
 * starts the sound. When the timer reaches totalTime, the sound stops and the MainMenu scene
 * loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadscreenManager : MonoBehaviour
{

    private float totalTime = 5;
    public GameObject pictureObj;

    public Text loadingText;
    public Image progressBar;
    public Text pictureText;

    private Image loadingPicture;

    public AudioSource sound;

    public Image OSU;
    public Image CSE;
    public Image Unity;
    public Image groupLogo;
    public Image Garnono;
    public Image Tortefen;
    public Image Eltelor;
    public Image Lorbevex;
    public Image Seldador;

    private float timer;
    void Start()
    {
        //places all resources into ram
        Resources.LoadAll("Asset/");

        sound.Play();
    }

    private void FixedUpdate()
    {


        // This is the length of one picture band: 5 / 9, about 0.56 seconds.
        float div = totalTime / 9;

        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the timer follows
        // simulated time.
        timer += Time.deltaTime;

        // For example, a timer of 2.5 gives 50% and a half-filled bar.
        int percent = (int)((timer * 100) / totalTime);

        progressBar.fillAmount = timer / totalTime;

        loadingText.text = "Load: " + percent + "%";

        // A timer of 1.2 lies between 2 × 0.56 and 3 × 0.56, so the third band's picture shows;
        // the last band has no upper bound.
        if (timer < div)
        {
            // Each step replaces the shown picture with a fresh copy of that band's image under
            // pictureObj.
            Destroy(loadingPicture);
            loadingPicture = Instantiate(CSE, pictureObj.transform);
            pictureText.text = "CSE Department";
        }
        else if (timer < 2 * div && timer >= div)
        {
            Destroy(loadingPicture);
            loadingPicture = Instantiate(Unity, pictureObj.transform);
            pictureText.text = "Unity Engine";
        }
        else if (timer < 3 * div && timer >= 2 * div)
        {
            Destroy(loadingPicture);
            loadingPicture = Instantiate(groupLogo, pictureObj.transform);
            pictureText.text = "Lantern Grove Studio";
        }
        else if (timer < 4 * div && timer >= 3 * div)
        {
            Destroy(loadingPicture);
            loadingPicture = Instantiate(OSU, pictureObj.transform);
            pictureText.text = "OSU";
        }
        else if (timer < 5 * div && timer >= 4 * div)
        {
            Destroy(loadingPicture);
            loadingPicture = Instantiate(Lorbevex, pictureObj.transform);
            pictureText.text = "Avery";
        }
        else if (timer < 6 * div && timer >= 5 * div)
        {
            Destroy(loadingPicture);
            loadingPicture = Instantiate(Garnono, pictureObj.transform);
            pictureText.text = "Blake";
        }
        else if (timer < 7 * div && timer >= 6 * div)
        {
            Destroy(loadingPicture);
            loadingPicture = Instantiate(Tortefen, pictureObj.transform);
            pictureText.text = "Casey";
        }
        else if (timer < 8 * div && timer >= 7 * div)
        {
            Destroy(loadingPicture);
            loadingPicture = Instantiate(Eltelor, pictureObj.transform);
            pictureText.text = "Devon";
        }
        else
        {
            Destroy(loadingPicture);
            loadingPicture = Instantiate(Seldador, pictureObj.transform);
            pictureText.text = "Emery";
        }



        // At this point the step's percentage and picture are already drawn; the sound stops and
        // the main menu scene is requested.
        if (timer >= totalTime)
        {
            sound.Stop();
                SceneManager.LoadScene("MainMenu");
            
        }

    }
}
