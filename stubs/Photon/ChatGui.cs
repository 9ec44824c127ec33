// Stand-in for the ChatGui panel of Photon Chat's demo, which ChannelSelector finds in the scene.
using UnityEngine;
using UnityEngine.UI;

public class ChatGui : MonoBehaviour
{
    public Text CurrentChannelText;
    public string selectedChannelName;

    // Makes that channel the one shown and writes its name into the panel's Text.
    public void ShowChannel(string channelName)
    {
        selectedChannelName = channelName;
        CurrentChannelText.text = channelName;
    }
}
