using Photon.Pun;
using TMPro;
using UnityEngine;

public class EnterNickname : MonoBehaviour
{
    [SerializeField]
    private TMP_InputField NicknameField;

    private string _nickname;

    private void Start()
    {
        string nicknameLoaded = PlayerPrefs.GetString("nickname", ""); // for the first time PlayerPrefs.GetString returns an empty string cause no nickname was saved in it
        
        // With no saved name, the field's current text is sent to Photon as the nickname.
        if (nicknameLoaded.Equals(""))
        {
            _nickname = NicknameField.text; //save nickname to player nickname
        }
        else
        {
            NicknameField.text = nicknameLoaded;
            _nickname = nicknameLoaded;
        }

        PhotonNetwork.NickName = _nickname;
    }

    public void OnNicknameChanged()
    {
        _nickname = NicknameField.text; //save nickname to player nickname
        // Every edit is saved and sent to Photon, including an empty name.
        PlayerPrefs.SetString("nickname", NicknameField.text);//update playerPref
         PhotonNetwork.NickName = _nickname;
    }
}
