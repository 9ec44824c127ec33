/*
 * Runs the character selection screen. The character models stand on a ring that the left and
 * right buttons turn a quarter turn at a time. The stats panel is refreshed every frame from a
 * fixed table indexed by currentCharacter. Readiness goes through each player's "isReady" custom
 * property, and the chosen class is recorded on every client with an RPC. The master client starts
 * the match only once every player in the room is ready. Online, only the owner's copy of the
 * selector stays active.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using Com.MyCompany.MyGame;

public class CharacterSelectUIController : MonoBehaviourPun
{
    /// <summary>
    /// Indexed by currentCharacter, so its order must match characterArray and characterClassArray.
    /// The numbers are hp, speed, attack and defense, shown on the sliders.
    /// </summary>
    private CharacterStats[] characterStatsArray = {
        new CharacterStats(0,"Warrior", "Strong boy", 70f, 20f, 80f, 80f),
        new CharacterStats(1,"Archer", "Quick boy", 60f, 80f, 40f, 30f),
        new CharacterStats(2,"Assassin", "Sneaky boy", 50f, 70f, 50f, 60f),
        new CharacterStats(3,"Mage", "Magic boy", 70f, 50f, 60f, 40f)
    };

    public GameObject[] characterArray;
    public GameObject[] characterClassArray;
    public GameObject playerStats;

    public Button btn_left;
    public Button btn_right;
    public Button btn_ready;
    public Button btn_start;

    public TextMeshProUGUI txt_Ready;

    public int defaultCharacter;
    
    public RuntimeAnimatorController animController;

    public GameNetworkManager gameNetworkManager;

    /// <summary>
    /// Index into characterArray, kept between 0 and characterCount - 1 by the move methods.
    /// </summary>
    private int currentCharacter;
    private int characterCount;
    private bool moveLeft = false;
    private bool moveRight = false;
    private List<GameObject> charactersOnScreen;

    /// <summary>
    /// Target ring rotation for the current turn; updateCharacterAngles eases toward it.
    /// </summary>
    private Quaternion endRotation;
    private GameObject characters;

    private bool allPlayersReady;

    public string sceneName;

    private GameObject characterClass;
    
    private void Start()
    {
        characters = transform.Find("Characters").gameObject;
        var charactersPos = characters.transform.position;
        // Moves the ring holder 10 units along world z before the models are placed.
        charactersPos.z += 10;
        characters.transform.position = charactersPos;
        charactersOnScreen = new List<GameObject>();
        
        foreach (GameObject character in characterArray)
        {
            // Instances are parented without keeping world position and are scaled up four times.
            GameObject instance = Instantiate(character, characters.transform, false);
            instance.transform.localScale = new Vector3(4, 4, 4);
            character.GetComponent<Animator>().SetBool("grounded", true);
            charactersOnScreen.Add(instance);
        }

        characterCount = characterArray.Length;
        currentCharacter = defaultCharacter;

        moveToStart();

        btn_start.transform.gameObject.SetActive(false);
        btn_ready.transform.gameObject.SetActive(true);
        // The player's properties outlive the room, so this visit's own selector starts not ready.
        if (photonView.IsMine){
            PhotonNetwork.SetPlayerCustomProperties(new Hashtable { { "isReady", false } });
        }

        if (!PhotonNetwork.OfflineMode){
            if (!photonView.IsMine){
                // Other players' copies of this selector are hidden, so each client shows only its
                // own.
                gameObject.SetActive(false);
            }

            // Concatenating with an empty string turns the room's "mapType" value into a string; a
            // missing key gives an empty name.
            sceneName = PhotonNetwork.CurrentRoom.CustomProperties["mapType"] + "";
        }  
        else{
            // Offline, the map comes from local PlayerPrefs instead of the room.
            sceneName = PlayerPrefs.GetString("mapType");
        }    
    }

    private void moveToStart(){
        for (int i = 0; i < characterCount; i++){
            // Puts character i at slot j so the default character lands at angle 0; adding
            // characterCount before the second modulo keeps j non-negative when i <
            // defaultCharacter. With 4 characters and default 1, i=0 gives j=3.
            int j = ((i - defaultCharacter) % characterCount + characterCount) % characterCount;
            // Slots are spaced evenly around the ring; with 4 characters, slot j sits at j * 90
            // degrees.
            float ang = (j * Mathf.PI * 2f / characterCount);
            // Each model sits 8 units from the ring centre and faces outward along its slot angle.
            charactersOnScreen[i].transform.localPosition = 8 * new Vector3(Mathf.Sin(ang), 0, Mathf.Cos(ang));
            charactersOnScreen[i].transform.localRotation = Quaternion.Euler(0, Mathf.Rad2Deg * ang, 0);
        }
        // A half turn of the whole ring after placement.
        characters.transform.Rotate(new Vector3(0, 180, 0));
    }

    private void Update()
    {
        updateCharacterAngles();
        updateCharacterStats();

        // Every instance is marked grounded on every frame.
        foreach (GameObject c in charactersOnScreen){
            c.GetComponent<Animator>().SetBool("grounded", true);
        }
    }

    private void updateCharacterStats()
    {
        // Every object tagged "StatsText" is found and matched by name each frame; an object with
        // any other name is left unchanged.
        CharacterStats characterStats = characterStatsArray[currentCharacter];
        foreach (GameObject x in GameObject.FindGameObjectsWithTag("StatsText")){

            if (x.name.Equals("name")){
                x.GetComponent<TextMeshProUGUI>().text = characterStats.characterName;
            }
            else if (x.name.Equals("hp")){
                x.GetComponentInChildren<Slider>().value = characterStats.hp;
            }
            else if (x.name.Equals("speed")){
                x.GetComponentInChildren<Slider>().value = characterStats.speed;
            }
            else if (x.name.Equals("attack")){
                x.GetComponentInChildren<Slider>().value = characterStats.attack;
            }
            else if (x.name.Equals("defense")){
                x.GetComponentInChildren<Slider>().value = characterStats.defense;
            }
            else if (x.name.Equals("description")){
                x.GetComponent<TextMeshProUGUI>().text = characterStats.characterDescription;
            }
        }   
    }

    private void updateCharacterAngles()
    {
        // Runs only while a move is in progress; the buttons stay disabled until the ring settles.
        if (moveLeft || moveRight){
            Quaternion startRotation = characters.transform.rotation;
            if (Quaternion.Angle(startRotation, endRotation) > 0.1f){
                // Moves a fraction of deltaTime / 0.1 of the remaining angle each frame. At 60
                // frames per second that is about a sixth of it, so the ring eases in and stops
                // within 0.1 degree.
                characters.transform.rotation = Quaternion.Slerp(startRotation, endRotation, Time.deltaTime / 0.1f);
            }
            else{
                // The stop trigger is set and reset on the same frame.
                Animator anim = charactersOnScreen[currentCharacter].GetComponent<Animator>(); 
                anim.SetTrigger("stop");
                btn_left.interactable = true;
                btn_right.interactable = true;
                moveLeft = false;
                moveRight = false;
                anim.ResetTrigger("stop");
            }
        }
    }
    
    /// <summary>
    /// The fixed 90-degree step matches the slot spacing of 360 / characterCount only with four
    /// characters.
    /// </summary>
    public void moveSelectorLeft()
    {   
        // Wraps from the first character to the last; with 4 characters, 0 goes to 3.
        if (currentCharacter == 0){
            currentCharacter = characterCount - 1;
        }
        else{
            currentCharacter--;
            currentCharacter %= characterCount;
        }

        btn_left.interactable = false;
        btn_right.interactable = false;
        moveLeft = true;
        // Built from the current rotation, which is settled because both buttons stay disabled
        // until the previous turn finishes.
        endRotation = Quaternion.Euler(0, characters.transform.rotation.eulerAngles.y + 90f, 0);
    }

    public void moveSelectorRight()
    {
        // With 4 characters, 3 wraps to 0.
        currentCharacter++;
        currentCharacter %= characterCount;

        btn_left.interactable = false;
        btn_right.interactable = false;
        moveRight = true;
        endRotation = Quaternion.Euler(0, characters.transform.rotation.eulerAngles.y - 90f, 0);
    }

    /// <summary>
    /// Any player whose "isReady" is missing or not true makes the result false; an empty player
    /// list counts as all ready.
    /// </summary>
    public void updateReadyPlayers()
    {
        foreach (Player player in PhotonNetwork.PlayerList){
             if (player.CustomProperties["isReady"] == null || !player.CustomProperties["isReady"].Equals(true)){
                allPlayersReady = false;
                return;
            }
        }

        // Reached only when no player failed the check.
        allPlayersReady = true;
    }

    public void playerReady()
    {
        // Only the owner's copy acts, and only while connected.
        if (photonView.IsMine && PhotonNetwork.IsConnected){

            btn_start.transform.gameObject.SetActive(true);
            btn_ready.transform.gameObject.SetActive(false);
            txt_Ready.text = "Waiting for other players...";
            txt_Ready.transform.gameObject.SetActive(true);

               
            Hashtable props = new Hashtable { { "isReady", true } };
            // Marks this player ready for every client in the room.
            PhotonNetwork.SetPlayerCustomProperties(props);

            // Recounts at once, but startGame checks again before loading.
            updateReadyPlayers();

            //RPC to all clients
            GetComponent<PhotonView>().RPC("SetPlayerClass", RpcTarget.All, characterClassArray[currentCharacter].name, photonView.OwnerActorNr);   
        }
    }

    /// <summary>
    /// Runs on every client, mapping the actor number to the chosen class prefab's name in a static
    /// dictionary.
    /// </summary>
    [PunRPC] void SetPlayerClass(string name, int actorNum){
        PlayerManager.classDict[actorNum] =  name;
        print(PhotonNetwork.LocalPlayer.ActorNumber);
    }
    /// <summary>
    /// Sent to all clients by startGame just before the level loads; every client asks its
    /// GameManager to create its player.
    /// </summary>
    [PunRPC]
    void CreatePlayer()
    {
        GameObject.Find("GameManager").GetComponent<InstantiateCharacter>().createPlayer();
    }

    /// <summary>
    /// Only acts on the master client, and only when every player in the room is ready.
    /// </summary>
    public void startGame()
    {
        updateReadyPlayers();

        // CreatePlayer goes out to all clients before PhotonNetwork.LoadLevel.
        if (allPlayersReady && PhotonNetwork.IsMasterClient){
            GetComponent<PhotonView>().RPC("CreatePlayer", RpcTarget.All);
            PhotonNetwork.LoadLevel(sceneName);
            
        }
    }

    System.Collections.IEnumerator LoadAsynchronously(string sceneName)
    {
        SceneManager.LoadSceneAsync(sceneName);
        yield return null;
    }

     public void backToMainMenu()
     {
         PhotonNetwork.LeaveRoom(true);
     }
}
